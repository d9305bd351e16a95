// Stand-in for the Unity engine: assets (all blank: nothing is drawn or played) and Resources, which reads
// text files from the Resources folder beside the game and gives a blank template for a prefab.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5, RGB24 = 3 }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public void Apply() { }
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) { return Color.white; }
    }
    public class RenderTexture : Texture { }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; set; }
        public Bounds bounds { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, pivot = pivot }; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
        /// <summary>A blank sprite named after what it stands for.</summary>
        public static Sprite Blank(string name) { return new Sprite { name = name }; }
    }
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
    }
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Shader shader { get; set; }
        public Material() { }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
        public Material(Shader shader) { this.shader = shader; }
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        public void SetColor(string n, Color c) { mValues[n] = c; }
        public Color GetColor(string n) { return mValues.TryGetValue(n, out object v) ? (Color)v : Color.white; }
        public void SetFloat(string n, float f) { mValues[n] = f; }
        public float GetFloat(string n) { return mValues.TryGetValue(n, out object v) ? (float)v : 0f; }
        public void SetTexture(string n, Texture t) { mValues[n] = t; }
        public void SetInt(string n, int i) { mValues[n] = i; }
    }
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
    public class Font : Object { }
    public class Mesh : Object { }
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
    }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class TextAsset : Object
    {
        private readonly byte[] mBytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { mBytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { mBytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(mBytes); } }
        public byte[] bytes { get { return mBytes; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        /// <summary>The game's Resources folder: beside the program, or named by the setting GAME_RESOURCES.</summary>
        public static string Folder
        {
            get { return Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Folder, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Folder, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            string name = Path.GetFileName(path);
            if (file != null && (type == typeof(Object) || type == typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (type == typeof(Object) || type == typeof(GameObject)) return Prefab(name);
            if (typeof(Component).IsAssignableFrom(type)) return Prefab(name).GetComponent(type);
            if (type == typeof(TextAsset) || type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        /// <summary>Builds what a prefab holds beyond its blank root; the start hands it in with the scenes.</summary>
        public static Action<GameObject> PrefabContent;

        private static GameObject Prefab(string name)
        {
            GameObject template = Blank.Template(name);
            PrefabContent?.Invoke(template);
            return template;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Engine.OfType(type, true);
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object asset) { }
    }
}
