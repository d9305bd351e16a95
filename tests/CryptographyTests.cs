/*
 * Round-trips a string through Cryptography.Encrypt and Decrypt with a 32-byte key and 16-byte IV.
 * It also checks that a key one byte different makes Decrypt throw a CryptographicException or a
 * subclass, and that a 3-byte key makes Encrypt return an empty string rather than throw.
 */
using System;
using System.Security.Cryptography;
using Xunit;

public class CryptographyTests
{
    private static readonly byte[] Key = new byte[32];
    private static readonly byte[] Iv = new byte[16];

    [Fact]
    public void EncryptThenDecryptGivesTheTextBack()
    {
        string secret = Cryptography.Encrypt("player@example.com", Key, Iv);
        Assert.NotEqual("player@example.com", secret);
        Assert.Equal("player@example.com", Cryptography.Decrypt(secret, Key, Iv));
    }

    [Fact]
    public void DecryptWithAnotherKeyThrows()
    {
        string secret = Cryptography.Encrypt("password", Key, Iv);
        byte[] other = new byte[32];
        other[0] = 1;
        Assert.ThrowsAny<CryptographicException>(() => Cryptography.Decrypt(secret, other, Iv));
    }

    [Fact]
    public void EncryptWithABadKeyLogsAndGivesEmpty()
    {
        Assert.Equal(string.Empty, Cryptography.Encrypt("password", new byte[3], Iv));
    }
}
