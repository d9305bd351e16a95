// Stand-in for the Unity engine: assets (all blank: nothing is drawn or played) and Resources, which reads
// text files from the Resources folder beside the game and gives a blank template for a prefab.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
        public Vector2 pivot { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, pivot = pivot }; }
        /// <summary>A blank sprite named after what it stands for.</summary>
        public static Sprite Blank(string name) { return new Sprite { name = name }; }
    }
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material() { }
    }
    public class AudioClip : Object { }
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class TextAsset : Object
    {
        private readonly byte[] mBytes;
        internal TextAsset(byte[] bytes) { mBytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(mBytes); } }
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

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Engine.OfType(type, true);
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
    }
}
