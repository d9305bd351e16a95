// Stand-in for the Unity engine: Time (simulated), Debug (to the console), Application, PlayerPrefs (kept for the run),
// Screen, Input and SerializeField.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step) { time += step; frameCount++; }
        internal static void Reset() { time = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        /// <summary>Set false to keep the console quiet (the tests do).</summary>
        public static bool Enabled = true;

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }

        private static void Write(string prefix, object message)
        {
            if (Enabled) Console.Error.WriteLine("[log] " + prefix + message);
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static void Quit() { Engine.QuitRequested = true; }
        public static void OpenURL(string url) { }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { sValues[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return sValues.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetString(string key, string value) { sValues[key] = value; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return sValues.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return sValues.ContainsKey(key); }
        public static void DeleteKey(string key) { sValues.Remove(key); }
        public static void DeleteAll() { sValues.Clear(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>No one touches the screen here; the start presses the pointer on an object, moves it and lets it go, as a
    /// touch would (the mouse's first button).</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        /// <summary>The object the pointer was pressed on while it is held, else null.</summary>
        public static GameObject Pressed { get; private set; }
        public static bool GetMouseButton(int button) { return button == 0 && Pressed != null; }
        public static bool GetKeyDown(KeyCode key) { return false; }

        /// <summary>Presses the pointer on an object, where the camera sees it; it is down from this frame on.</summary>
        public static void Press(GameObject on)
        {
            mousePosition = Camera.main.WorldToScreenPoint(on.transform.position);
            Pressed = on;
        }
        public static void Release() { Pressed = null; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
