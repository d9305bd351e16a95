// Stand-in for the Unity engine: WWW over file URLs (there is no network here), done on a later frame; and Caching.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private string mPath;
        private AssetBundle mAssetBundle;

        public WWW(string url)
        {
            this.url = url;
            Engine.Later(Load);
        }

        /// <summary>The stand-in keeps no cache: the file is read again.</summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public override bool keepWaiting { get { return !isDone; } }

        public AssetBundle assetBundle { get { return mPath == null ? null : mAssetBundle ?? (mAssetBundle = new AssetBundle(mPath)); } }

        private void Load()
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsFile) error = "Cannot connect to destination host";
            else if (!File.Exists(uri.LocalPath) && !Directory.Exists(uri.LocalPath)) error = "Couldn't open file " + uri.LocalPath;
            else mPath = uri.LocalPath;
            isDone = true;
        }

        public void Dispose() { }
    }

    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; }
    }
}
