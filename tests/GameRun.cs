using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the game through the start, as a player would: on the stand-in server's data (the shipped folder, or a copy
/// of it with a test's own replies), calling what a button would, stepping frames, reading the screen and what
/// reached the server.
/// </summary>
public static class GameRun
{
    public static string ShippedData { get { return Path.Combine(AppContext.BaseDirectory, "server"); } }

    /// <summary>A copy of the shipped server data with some files replaced: (path under the folder, content).</summary>
    public static string Data(params (string path, string content)[] files)
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
        foreach (string file in Directory.GetFiles(ShippedData, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(folder, Path.GetRelativePath(ShippedData, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        foreach (var (path, content) in files)
        {
            string target = Path.Combine(folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (content == null) File.Delete(target); else File.WriteAllText(target, content);
        }
        return folder;
    }

    /// <summary>Starts the game from its first scene on the given server data and runs until it settles.</summary>
    public static void Start(string data = null)
    {
        UnityEngine.Debug.Enabled = false;
        GameServer.DataFolder = data ?? ShippedData;
        GameServer.Reset();
        Program.Start();
    }

    /// <summary>Calls "[Behaviour.]Method args" on the open screen as the start does, then runs until settled.</summary>
    public static void Call(string line)
    {
        Assert.Null(Program.Call(line));
        Engine.Settle();
    }

    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
    public static string Screen { get { return Program.Screen(); } }

    /// <summary>The open screen's behaviour of type T (active or not).</summary>
    public static T Find<T>() where T : Component
    {
        return Engine.AllObjects(true).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
    }

    /// <summary>The LogEventRequests with this event key that reached the server.</summary>
    public static List<ServerRequest> Sent(string eventKey)
    {
        return GameServer.Received.Where(r => r.EventKey == eventKey).ToList();
    }

    /// <summary>Fails when the game's code threw while the engine ran it.</summary>
    public static void NoErrors()
    {
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Select(e => e.ToString())));
    }
}
