// Stand-in for the Unity engine: asset bundles, read from bundle folders of the stand-in server's downloadables.
namespace UnityEngine
{
    public class AssetBundle : Object { }
    public class AssetBundleManifest : Object { }
    public class AssetBundleRequest : AsyncOperation { }
}
