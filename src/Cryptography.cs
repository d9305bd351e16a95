/*
 * Encrypts and decrypts strings with the Rijndael cipher under a key and IV supplied by the
 * caller, carrying the cipher bytes as Base64 text. Decrypt reverses Encrypt when given the same
 * key and IV.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;

public class Cryptography
{
    /// <summary>
    /// Input is encoded as ASCII, so characters outside that range do not survive the round trip.
    /// Any failure, such as a key or IV of unsupported length, is logged and an empty string is
    /// returned.
    /// </summary>
    public static string Encrypt(string inputString, byte[] key, byte[] iv)
    {
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(inputString);
        string outputString = string.Empty;
        
        try 
        { 
            RijndaelManaged rijndaelcipher = new RijndaelManaged(); 
            ICryptoTransform encryptor = rijndaelcipher.CreateEncryptor(key, iv); 
            using (MemoryStream msEncrypt = new MemoryStream(inputBytes.Length)) { 
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) 
                { 
                    csEncrypt.Write(inputBytes, 0, inputBytes.Length); 
                    // Writes the final padded block so the memory stream holds the complete cipher
                    // text before it is read out.
                    csEncrypt.FlushFinalBlock(); 
                    csEncrypt.Close(); 
                }     
                // Store the encrypted bytes into a string 
                outputString = System.Convert.ToBase64String(msEncrypt.ToArray()); 
            } 
        } 
        catch(Exception e) { 
            Debug.LogError(e.ToString()); 
        } 
        
        return outputString; 
    }

    /// <summary>
    /// Nothing is caught here: invalid Base64, a wrong key or bad padding throws to the caller.
    /// </summary>
    public static string Decrypt(string inputString, byte[] key, byte[] iv)
    {
        byte[] inputBytes = System.Convert.FromBase64String(inputString);
        string outputString = string.Empty;

        RijndaelManaged rijndaelcipher = new RijndaelManaged();
        ICryptoTransform decryptor = rijndaelcipher.CreateDecryptor(key, iv);

        using (var ms = new MemoryStream(inputBytes))
        {
            using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
            {
                using (var sr = new StreamReader(cs))
                {
                    outputString = sr.ReadToEnd();
                }
            }
        }

        return outputString;
    }
}
