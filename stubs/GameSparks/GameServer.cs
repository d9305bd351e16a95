// Stand-in for the game's server behind GameSparks. Its logic is not rebuilt: it answers each request with the
// reply stored for it in a data folder, on a later frame, and keeps what reached it. The folder holds
//   events/<eventKey>.json          the whole reply to a LogEventRequest with that event key,
//   requests/<RequestClass>.json    the whole reply to that request (AuthenticationRequest.json...),
//   downloadables/<shortCode>       what GetDownloadableRequest hands out as a file URL (a file, or a bundle folder).
// A reply is {"scriptData": {...}} on success, or {"error": {...}}; a missing reply is answered with an error.
using System;
using System.Collections.Generic;
using System.IO;
using GameSparks.Core;
using MiniJSON;
using UnityEngine;

namespace GameSparks
{
    /// <summary>A request as it reached the server.</summary>
    public sealed class ServerRequest
    {
        /// <summary>The request's class name, e.g. "LogEventRequest".</summary>
        public string Type;
        /// <summary>The event key of a LogEventRequest, null for the others.</summary>
        public string EventKey;
        /// <summary>The attributes as sent over the wire: Dictionary, List, long, double, string, bool.</summary>
        public Dictionary<string, object> Attributes;
    }

    public static class GameServer
    {
        private static string sDataFolder;
        // the frame each reply still on its way was sent in
        private static readonly List<int> sPending = new List<int>();

        /// <summary>Every request that reached the server, oldest first.</summary>
        public static readonly List<ServerRequest> Received = new List<ServerRequest>();

        static GameServer()
        {
            // A reply arrives by the frame after the one it was sent in; one older than that was dropped by Engine.Reset.
            Engine.AddBusy(() =>
            {
                sPending.RemoveAll(f => Time.frameCount < f || Time.frameCount > f + 1);
                return sPending.Count > 0;
            });
        }

        /// <summary>The data folder: set here, or named by the setting GAME_SERVER_DATA, or "server" beside the game.</summary>
        public static string DataFolder
        {
            get { return sDataFolder ?? Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "server"); }
            set { sDataFolder = value; }
        }

        /// <summary>Forgets what was received and the replies on their way.</summary>
        public static void Reset()
        {
            Received.Clear();
            sPending.Clear();
        }

        internal static void Receive(string type, string eventKey, GSData data, string responseClass, Action<string> onReply)
        {
            Received.Add(new ServerRequest { Type = type, EventKey = eventKey, Attributes = (Dictionary<string, object>)Json.Deserialize(data.JSON) });
            string reply = WithClass(Reply(type, eventKey, data), responseClass);
            int frame = Time.frameCount;
            sPending.Add(frame);
            Engine.Later(() =>
            {
                sPending.Remove(frame);
                onReply(reply);
            });
        }

        private static string Reply(string type, string eventKey, GSData data)
        {
            if (type == "GetDownloadableRequest")
            {
                string path = Path.GetFullPath(Path.Combine(DataFolder, "downloadables", data.GetString("shortCode") ?? ""));
                if (File.Exists(path) || Directory.Exists(path)) return Json.Serialize(new Dictionary<string, object> { { "url", new Uri(path).AbsoluteUri } });
                return Error("no downloadable " + path);
            }
            string file = type == "LogEventRequest" ? Path.Combine("events", eventKey + ".json") : Path.Combine("requests", type + ".json");
            string full = Path.Combine(DataFolder, file);
            return File.Exists(full) ? File.ReadAllText(full) : Error("no reply stored in " + file);
        }

        private static string Error(string message)
        {
            return Json.Serialize(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "server", message } } } });
        }

        /// <summary>Puts the reply's class first in it ("@class": ".LogEventResponse"), as the client gets it.</summary>
        private static string WithClass(string reply, string responseClass)
        {
            string rest = reply.Substring(reply.IndexOf('{') + 1).Trim();
            if (rest.StartsWith("\"@class\"")) return reply;
            return "{\"@class\":\"." + responseClass + "\"" + (rest.StartsWith("}") ? "" : ",") + rest;
        }
    }
}
