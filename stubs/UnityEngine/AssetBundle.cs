// Stand-in for the Unity engine: asset bundles, read from bundle folders of the stand-in server's downloadables.
// A bundle is a folder holding one file per asset (its name and extension); the manifest is a plain text file,
// one bundle a line with its dependencies: "bundle: dep1 dep2".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".csv", ".bytes" };
        // a bundle folder, or a file that is the bundle's only asset (the manifest)
        private readonly string mPath;

        internal AssetBundle(string path)
        {
            mPath = path;
            name = Path.GetFileName(path);
        }

        private string[] Files() { return Directory.Exists(mPath) ? Directory.GetFiles(mPath).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new[] { mPath }; }

        public string[] GetAllAssetNames() { return Files().Select(Path.GetFileName).ToArray(); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        /// <summary>A text file gives a TextAsset, the manifest an AssetBundleManifest, any other a blank asset named after it.</summary>
        public Object LoadAsset(string name, Type type)
        {
            string file = Directory.Exists(mPath)
                ? Files().FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name)
                : mPath;
            if (file == null) return null;
            string assetName = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(AssetBundleManifest)) return new AssetBundleManifest(File.ReadAllLines(file)) { name = name };
            if (type == typeof(TextAsset) || TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant())) return new TextAsset(File.ReadAllBytes(file)) { name = assetName };
            if (type == typeof(GameObject)) return Blank.Template(assetName);
            if (type == typeof(Object)) type = typeof(Texture2D);
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = assetName;
            return asset;
        }

        /// <summary>Loads the asset, done on a later frame.</summary>
        public AssetBundleRequest LoadAssetAsync(string name)
        {
            var request = new AssetBundleRequest { asset = LoadAsset(name) };
            Engine.Later(request.Complete);
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleManifest : Object
    {
        private readonly List<string> mBundles = new List<string>();
        private readonly Dictionary<string, string[]> mDependencies = new Dictionary<string, string[]>();
        private readonly Dictionary<string, string> mLines = new Dictionary<string, string>();

        internal AssetBundleManifest(IEnumerable<string> lines)
        {
            foreach (string line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                string[] parts = line.Split(new[] { ':' }, 2);
                string bundle = parts[0].Trim();
                mBundles.Add(bundle);
                mLines[bundle] = line;
                mDependencies[bundle] = parts.Length > 1 ? parts[1].Split((char[])null, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            }
        }

        public string[] GetAllAssetBundles() { return mBundles.ToArray(); }

        /// <summary>The bundle's dependencies and theirs, nearest first.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var queue = new Queue<string>(new[] { assetBundleName });
            while (queue.Count > 0)
            {
                string[] deps;
                if (!mDependencies.TryGetValue(queue.Dequeue(), out deps)) continue;
                foreach (string dep in deps.Where(d => d != assetBundleName && !all.Contains(d)))
                {
                    all.Add(dep);
                    queue.Enqueue(dep);
                }
            }
            return all.ToArray();
        }

        /// <summary>A hash of the bundle's manifest line, so a changed line is a new version.</summary>
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            string line;
            return mLines.TryGetValue(assetBundleName, out line) ? new Hash128(MD5.HashData(Encoding.UTF8.GetBytes(line))) : new Hash128(new byte[16]);
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public struct Hash128
    {
        private readonly byte[] mBytes;
        internal Hash128(byte[] bytes) { mBytes = bytes; }
        public override string ToString() { return Convert.ToHexString(mBytes ?? new byte[16]).ToLowerInvariant(); }
    }
}
