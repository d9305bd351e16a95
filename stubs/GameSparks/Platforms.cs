// Stand-in for the GameSparks client API: the platform layer (PlatformBase, which the game's DefaultPlatform fills
// in, its timer, HMAC and WebSocket) and the settings asset. No socket is opened: requests go to the stand-in server.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace GameSparks.Platforms
{
    public abstract class PlatformBase : MonoBehaviour
    {
        public abstract IGameSparksTimer GetTimer();
        public abstract string MakeHmac(string stringToHmac, string secret);
        public abstract IGameSparksWebSocket GetSocket(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error);
    }

    public interface IGameSparksTimer { }
    public interface IGameSparksWebSocket { }

    public class GameSparksTimer : IGameSparksTimer { }

    public class GameSparksWebSocket : IGameSparksWebSocket
    {
        public void Initialize(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error) { }
    }

    public static class GameSparksUtil
    {
        /// <summary>HMAC-SHA256 of the text with the secret, in base 64.</summary>
        public static string MakeHmac(string stringToHmac, string secret)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToHmac)));
            }
        }
    }
}

public class GameSparksSettings : ScriptableObject
{
    public static bool PreviewBuild { get; set; }
}
