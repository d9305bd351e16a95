/*
 * Downloads Unity asset bundles through GameSparks download URLs and keeps the loaded ones in a
 * name-keyed dictionary for the session. Init fetches the platform manifest first. Until it
 * arrives isReady is false and no bundle may be loaded, because every bundle load reads
 * dependencies and hashes from that manifest. LoadBundle starts a coroutine that loads
 * dependencies depth-first, resolves the bundle's URL, then downloads it or reuses the cached
 * copy. Callers poll IsBundleLoaded and then fetch assets by bundle and asset name. The three
 * player bundles also get a short-name index so GetAssetFromPlayerBundles can find which of them
 * holds an asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class AssetManagerGD : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later copy destroys its own game object in Awake.
	/// </summary>
	private static AssetManagerGD mInstance;
	
	private const string URL = "/file/get/url/";
	private const string PC_PREFIX = "pc";
	private const string ANDROID_PREFIX = "android";
	private const string IOS_PREFIX = "ios";
	private const string MANIFEST_KEY = "manifest";
	
	[SerializeField] public string achievementsBundle = string.Empty;
	[SerializeField] public string equipmentsBundle = string.Empty;
	[SerializeField] public string languagesBundle = string.Empty;
	[SerializeField] public string mastersBundle = string.Empty;
	[SerializeField] public string offerItemsBundle = string.Empty;
	[SerializeField] public string shopItemsBundle = string.Empty;
	[SerializeField] public string specialEventsImagesBundle = string.Empty;
	[SerializeField] public string crestsBundle = string.Empty;
	
	private AssetBundleManifest mManifest;
	/// <summary>
	/// Loaded bundles keyed by bundle name; an entry is added only after a successful download and
	/// is removed by UnloadBundle.
	/// </summary>
	private Dictionary<string,AssetBundle> mBundles = new Dictionary<string,AssetBundle>();

    /// <summary>
    /// Asset names of players1, players2 and players3 with path and extension stripped, built when
    /// each bundle finishes loading and null until then.
    /// </summary>
    List<string> players1BundleNames;
    List<string> players2BundleNames;
    List<string> players3BundleNames;

    /// <summary>
    /// Prefix of every GameSparks short code, set in Init; before Init it is empty, so keys would
    /// be the bare names.
    /// </summary>
    private string platform = string.Empty;
	
	public static AssetManagerGD Instance { get { return mInstance; }}
	/// <summary>
	/// Becomes true once LoadManifestFromUrl has stored the manifest and stays false if any step of
	/// the manifest load fails.
	/// </summary>
	public bool isReady { get { return !ReferenceEquals(mManifest, null); }}
	
	# region Unity Lifecycle

    void Awake()
    {
        // Caps Unity's bundle cache at 400,000,000 bytes, about 400 MB.
        Caching.maximumAvailableDiskSpace = 400000000;
		
		if (ReferenceEquals(mInstance, null))
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	void OnDestroy()
	{
		// Only the registered instance clears the static, so destroying a duplicate leaves the
		// live singleton in place.
		if (mInstance == this)
		{
			mInstance = null;
		}
	}
	
	# endregion
	
	#region public methods
	
	public void Init()
	{
		// Keys are prefix plus name: the manifest key becomes "androidmanifest", and a bundle
		// named crests becomes "androidcrests". The prefix is the Android one whatever the running
		// platform.
		platform = ANDROID_PREFIX;
		string manifestKey = platform + MANIFEST_KEY;
		LoadManifest(manifestKey);
	}

	public bool IsBundleLoaded(string bundleName)
	{
		return mBundles.ContainsKey(bundleName);
	}

	/// <summary>
	/// Returns null for a name that is not loaded (yet) instead of throwing.
	/// </summary>
	public AssetBundle GetBundle(string bundleName)
	{
		AssetBundle bundle = null;
		
		if (IsBundleLoaded(bundleName))
		{
			bundle = mBundles[bundleName];
		}
		
		return bundle;
	}
	
	public UnityEngine.Object GetAssetFromBundle(string bundleName, string assetName)
	{
		UnityEngine.Object asset = null;
		
		// Returns null when the bundle isn't loaded or the asset name is null or empty.
		if (IsBundleLoaded(bundleName) && !string.IsNullOrEmpty(assetName))
		{
			asset = mBundles[bundleName].LoadAsset(assetName);
		}
		
		return asset;
	}

    public UnityEngine.Object GetAssetFromPlayerBundles(string assetName)
    {
        UnityEngine.Object asset = null;

        // Returns null unless all three player bundles are loaded. The indexes are searched in
        // order players1, players2, players3, so the first one holding the name wins.
        if(IsBundleLoaded("players1") && IsBundleLoaded("players2") && IsBundleLoaded("players3"))
        {
            if (!string.IsNullOrEmpty(assetName))
            {
                if(players1BundleNames.Contains(assetName))
                {
                    asset = mBundles["players1"].LoadAsset(assetName);
                }
                else if (players2BundleNames.Contains(assetName))
                {
                    asset = mBundles["players2"].LoadAsset(assetName);
                }
                else if (players3BundleNames.Contains(assetName))
                {
                    asset = mBundles["players3"].LoadAsset(assetName);
                }
                else
                {
                    Debug.LogError(assetName + " wasn't found in any of the player bundles");
                }
            }
        }
        return asset;
    }
	
	public AssetBundleRequest GetAssetFromBundleAsync(string bundleName, string assetName)
	{
		// Null means the bundle isn't loaded; callers must check before waiting on the request.
		if (!IsBundleLoaded(bundleName))
		{
			return null;
		}
		
		return mBundles[bundleName].LoadAssetAsync(assetName);
	}
	
	/// <summary>
	/// Returns true only if already loaded. Otherwise it starts the load and returns false, and
	/// callers poll IsBundleLoaded. The manifest must be loaded first.
	/// </summary>
	public bool LoadBundle(string bundleName)
	{
		if (IsBundleLoaded(bundleName))
		{
			return true;
		}
		
		StartCoroutine(LoadBundleCoroutine(bundleName));
		
		return false;
	}
	
	public void UnloadBundle(string bundleName)
	{
		if (!IsBundleLoaded(bundleName))
		{
			return;
		}
		
		// Unload(false) releases the bundle data but keeps assets already loaded from it alive.
		mBundles[bundleName].Unload(false);
		mBundles.Remove(bundleName);
	}
	
	#endregion
	
	#region Manifest Methods
	
	public AssetBundleManifest Manifest { get { return mManifest; } }
	
	/// <summary>
	/// On a failed URL request a popup is shown and the manifest stays null, so isReady remains
	/// false.
	/// </summary>
	public void LoadManifest(string manifestShortKey)
	{
		var dRequest = new GetDownloadableRequest();
		dRequest.SetShortCode(manifestShortKey);
		dRequest.Send((response) => {
			if (!response.HasErrors)
			{
				string manifestUrl = response.Url;
				StartCoroutine(LoadManifestFromUrl(manifestUrl));
			}
			else
			{
				PredefinedWarningPopups.Instance.LoadBundleError();
				Debug.LogError("Error getting manifest url");
			}
		});
	}
	
	private IEnumerator LoadManifestFromUrl(string url)
	{
		Debug.Log("Loading Manifest");
		
		using (WWW www = new WWW(url))
		{
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log(www.error);
				yield return false;
			}
			else
			{
				// The manifest object is taken out of the downloaded bundle. The bundle is then
				// unloaded with false, which keeps that object usable while freeing the bundle.
				mManifest = (AssetBundleManifest)www.assetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest));
				yield return null;
				www.assetBundle.Unload(false);
			}
		}
		// Reports the outcome from isReady, which covers both the download error and the load
		// path.
		if (!isReady)
		{
			Debug.Log("There was an error loading manifest");
		} else {
			Debug.Log("Manifest loaded successfully");
		}
	}
	
	#endregion
	
	#region Bundle Methods
	
	private IEnumerator LoadBundleCoroutine(string bundleName)
	{
		if (IsBundleLoaded(bundleName))
		{
			yield break;
		}
		
		// GetAllDependencies gives the full chain, and each one is loaded and awaited before this
		// bundle. The check at the top makes repeated shared dependencies no-ops.
		string[] dependencies = mManifest.GetAllDependencies(bundleName);
		for (int i = 0; i < dependencies.Length; i++)
		{
			yield return StartCoroutine(LoadBundleCoroutine(dependencies[i]));
		}						
		
		Debug.Log("Beginning to load " + bundleName + " / " + mManifest.GetAssetBundleHash(bundleName));
		
		var bundleShortKey = platform + bundleName;
		
		var dRequest = new GetDownloadableRequest();
		dRequest.SetShortCode(bundleShortKey);
		string bundleUrl = null;
		bool responded = false;
		// Send answers through a callback, so responded is polled every frame to turn it into a
		// coroutine wait. On error bundleUrl stays null and the download is skipped.
		dRequest.Send((response) => {
			if (!response.HasErrors)
			{
				bundleUrl = response.Url;
			}
			else
			{
				PredefinedWarningPopups.Instance.LoadBundleError();
				Debug.Log("Error getting bundle url");
			}
			responded = true;
		});
		while (!responded)
		{
			yield return null;
		}
		if (bundleUrl != null)
		{
			yield return StartCoroutine(LoadBundleFromUrl(bundleName, bundleUrl));
		}
	}
	
	private IEnumerator LoadBundleFromUrl(string bundleName, string url)
	{
		// Passing the manifest hash lets Unity reuse the cached copy and download again only when
		// the bundle's hash differs.
		using (WWW www = WWW.LoadFromCacheOrDownload(url, mManifest.GetAssetBundleHash(bundleName)))
		{
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log(www.error);
				yield return false;
                PredefinedWarningPopups.Instance.LoadBundleError();
                yield break;
			}
			else
			{
				// Checked again after the wait, because another coroutine may have added the same
				// name meanwhile, and Dictionary.Add throws on a duplicate key.
				if (IsBundleLoaded(bundleName))
				{
					yield break;
				}
				mBundles.Add(bundleName, www.assetBundle);
			}

            // Each asset path is reduced to its bare name, e.g. "assets/players/striker01.prefab"
            // becomes "striker01.prefab" after the last slash, then "striker01" before the last
            // dot.
            if (bundleName == "players1")
            {
                players1BundleNames = new List<string>();
                string name = string.Empty;
                string name2 = string.Empty;
                string namefinal = string.Empty;
                int lastDotPosition = 0;

                for (int i = 0; i < www.assetBundle.GetAllAssetNames().Length; i++)
                {
                    name = www.assetBundle.GetAllAssetNames()[i];
                    name2 = name.Remove(0, name.LastIndexOf("/") + 1);
                    lastDotPosition = name2.LastIndexOf(".");
                    namefinal = name2.Remove(lastDotPosition, name2.Length - lastDotPosition);
                    players1BundleNames.Add(namefinal);
                }
            }
            if (bundleName == "players2")
            {
                players2BundleNames = new List<string>();
                string name = string.Empty;
                string name2 = string.Empty;
                string namefinal = string.Empty;
                int lastDotPosition = 0;

                for (int i = 0; i < www.assetBundle.GetAllAssetNames().Length; i++)
                {
                    name = www.assetBundle.GetAllAssetNames()[i];
                    name2 = name.Remove(0, name.LastIndexOf("/") + 1);
                    lastDotPosition = name2.LastIndexOf(".");
                    namefinal = name2.Remove(lastDotPosition, name2.Length - lastDotPosition);
                    players2BundleNames.Add(namefinal);
                }
            }
            if (bundleName == "players3")
            {
                players3BundleNames = new List<string>();
                string name = string.Empty;
                string name2 = string.Empty;
                string namefinal = string.Empty;
                int lastDotPosition = 0;

                for (int i = 0; i < www.assetBundle.GetAllAssetNames().Length; i++)
                {
                    name = www.assetBundle.GetAllAssetNames()[i];
                    name2 = name.Remove(0, name.LastIndexOf("/") + 1);
                    lastDotPosition = name2.LastIndexOf(".");
                    namefinal = name2.Remove(lastDotPosition, name2.Length - lastDotPosition);
                    players3BundleNames.Add(namefinal);
                }
            }

			Debug.Log("Finished loading " + bundleName);
		}
	}
	
	# endregion
}
