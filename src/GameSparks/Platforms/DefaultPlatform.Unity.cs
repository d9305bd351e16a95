/*
 * Unity implementation of the GameSparks platform hooks, passing timers, HMAC signing and web
 * sockets to Unity-side GameSparks helper classes.
 */
using System;
using GameSparks.Platforms;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Platforms
{
    public class DefaultPlatform : PlatformBase
    {
        public override IGameSparksTimer GetTimer()
        {
            return new GameSparksTimer();
        }

        public override string MakeHmac(string stringToHmac, string secret)
        {
            return GameSparksUtil.MakeHmac(stringToHmac, secret);
        }

        public override IGameSparksWebSocket GetSocket(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error)
        {
            // All callbacks are wired through Initialize before the caller receives the socket.
            var socket = new GameSparksWebSocket();
            socket.Initialize(url, messageReceived, closed, opened, error);
            return socket;
        }
    }
}
