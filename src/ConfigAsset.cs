/*
 * Loads a JSON text resource into a lazily created singleton and exposes its settings as typed
 * properties backed by one shared dictionary. The Instance getter creates the object and calls
 * LoadFile, which reads the text asset and hands it to LoadConfigFromAsset. That method parses the
 * first entry of the "config" array and writes each value through the property setters. Each
 * getter returns a fallback when its key is absent, and GetCurrentSecret and GetCurrentApiKey
 * choose among the stored credentials from Backend and Environment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConfigAsset : ScriptableObject
{
	#region Const
	
	// PLAYER PREFS KEYS
	private const string PREFS_KEY_TEXT = "ConfigAsset";
	
	// CONFIG KEYS
	// property names that are stored inside the config asset
	private const string KEY_BACKEND = "backend";
	private const string KEY_ENVIRO = "environment";
	private const string KEY_VERSIONNAME = "versionName";
	private const string KEY_VERSIONNUMBER = "versionNumber";
	private const string KEY_VERSIONREVISION = "versionRevision";
	private const string KEY_FBAPPLINK = "fbAppLink";
	private const string KEY_DEBUG = "debug";
	private const string KEY_DEV_SECRET = "dev_secret";
	private const string KEY_PRO_SECRET = "pro_secret";
	private const string KEY_DEV_DEV_API = "dev_dev_api";
	private const string KEY_DEV_LIVE_API = "dev_live_api";
	private const string KEY_PRO_DEV_API = "pro_dev_api";
	private const string KEY_PRO_LIVE_API = "pro_live_api";
	
	private const string ASSET_PATH = "Config/Resources";
	private const string ASSETFILE_NAME = "ConfigAsset";
	private const string ASSETFILE_EXTENSION = ".txt";

	#endregion

	/// <summary>
	/// Created on the first access to Instance; later accesses reuse it without reloading the file.
	/// </summary>
	private static ConfigAsset instance;
	
	public static ConfigAsset Instance
	{
		get 
		{
			if (instance == null)
			{
				// ScriptableObjects must be made with CreateInstance rather than new, and LoadFile
				// fills data before the instance is handed out.
				instance = CreateInstance<ConfigAsset>();
				instance.LoadFile();
			}
			return instance;
		}
	}

	private void LoadParametersList(IList parametersList)
	{
		foreach (object parameterObj in parametersList)
		{
			Dictionary<string, object> parameterDic = (Dictionary<string, object>)parameterObj;
			string id = (string)parameterDic["id"];
			string type = (string)parameterDic["type"];
			string value = parameterDic["value"].ToString();
			List<string> elements = new List<string>();
			IList elementsList = parameterDic["elements"] as IList;
			foreach (string item in elementsList)
			{
				elements.Add(item);
			}
		}
	}

	#region Control Data
	
	// Cache the current platform
	private Platforms? currentPlatform = null;
	/// <summary>
	/// Computed once and then cached in the nullable field. Every platform other than iOS,
	/// including the editor, maps to Platforms.and.
	/// </summary>
	public Platforms CurrentPlatform
	{
		get
		{
			if(currentPlatform == null)
			{
				switch (Application.platform)
				{
				case RuntimePlatform.Android:
					currentPlatform = Platforms.and;
					break;
				case RuntimePlatform.IPhonePlayer:                                        
					currentPlatform = Platforms.ios;
					break;
				default:                    
					currentPlatform = Platforms.and;
					break;
				}
			}
			
			return currentPlatform.Value;
		}
	}

	// the ConfigAsset data container
	private IDictionary data = new Dictionary<object, object>();

	#endregion

	#region Config Data
	
	/// <summary>
	/// Returns DEV when the key was never set. Only the setter writes this key, so the cast always
	/// meets a GamedoniaBackend_t.
	/// </summary>
	public GamedoniaBackend_t Backend
	{
		get
		{
			var value = GamedoniaBackend_t.DEV;
			if (data.Contains(KEY_BACKEND)) {
				value = (GamedoniaBackend_t)data[KEY_BACKEND];
			}
			return value;
		}
		set { data[KEY_BACKEND] = value; }
	}

	public GamedoniaEnvironment_t Environment
	{
		get
		{
			var value = GamedoniaEnvironment_t.DEV;
			if (data.Contains(KEY_ENVIRO)) {
				value = (GamedoniaEnvironment_t)data[KEY_ENVIRO];
			}
			
			return value;
		}
		set { data[KEY_ENVIRO] = value; }
	}
	
	public string DevSecret
	{
		get
		{
			var value = string.Empty;
			if (data.Contains(KEY_DEV_SECRET)) {
				value = (string)data[KEY_DEV_SECRET];
			}
			return value;
		}
		set { data[KEY_DEV_SECRET] = value; }
	}
	
	public string ProSecret
	{
		get
		{
			var value = string.Empty;
			if (data.Contains(KEY_PRO_SECRET)) {
				value = (string)data[KEY_PRO_SECRET];
			}
			return value;
		}
		set { data[KEY_PRO_SECRET] = value; }
	}
	
	public string DevDevApiKey
	{
		get
		{
			var value = string.Empty;
			if (data.Contains(KEY_DEV_DEV_API)) {
				value = (string)data[KEY_DEV_DEV_API];
			}
			return value;
		}
		set { data[KEY_DEV_DEV_API] = value; }
	}
	
	public string DevLiveApiKey
	{
		get
		{
			var value = string.Empty;
			if (data.Contains(KEY_DEV_LIVE_API)) {
				value = (string)data[KEY_DEV_LIVE_API];
			}
			return value;
		}
		set { data[KEY_DEV_LIVE_API] = value; }
	}
	
	public string ProDevApiKey
	{
		get
		{
			var value = string.Empty;
			if (data.Contains(KEY_PRO_DEV_API)) {
				value = (string)data[KEY_PRO_DEV_API];
			}
			return value;
		}
		set { data[KEY_PRO_DEV_API] = value; }
	}
	
	public string ProLiveApiKey
	{
		get
		{
			var value = string.Empty;
			if (data.Contains(KEY_PRO_LIVE_API)) {
				value = (string)data[KEY_PRO_LIVE_API];
			}
			return value;
		}
		set { data[KEY_PRO_LIVE_API] = value; }
	}
	
	public string VersionName
	{
		get
		{
			var value = string.Empty;
			if (data.Contains(KEY_VERSIONNAME)) {
				value = (string)data[KEY_VERSIONNAME];
			}
			return value;
		}
		set { data[KEY_VERSIONNAME] = value; }
	}
	
	public int VersionNumber
	{
		get
		{
			var value = 0;
			if (data.Contains(KEY_VERSIONNUMBER)) {
				// Convert.ToInt32 accepts any boxed numeric value or numeric string, not only an
				// int.
				value = Convert.ToInt32(data[KEY_VERSIONNUMBER]);
			}
			
			return value;
		}
		set { data[KEY_VERSIONNUMBER] = value; }
	}
	
	public string VersionRevision
	{
		get
		{
			var value = string.Empty;
			if (data.Contains(KEY_VERSIONREVISION)) {
				value = (string)data[KEY_VERSIONREVISION];
			}
			return value;
		}
		set { data[KEY_VERSIONREVISION] = value; }
	}
	
	public string FacebookAppLink
	{
		get
		{
			var value = string.Empty;
			if (data.Contains(KEY_FBAPPLINK)) {
				value = (string)data[KEY_FBAPPLINK];
			}
			return value;
		}
		set { data[KEY_FBAPPLINK] = value; }
	}

	/// <summary>
	/// Defaults to true when absent, while the other settings fall back to empty, zero or DEV.
	/// </summary>
	public bool Debug
	{
		get
		{
			var value = true;
			if (data.Contains(KEY_DEBUG)) {
				value = (bool)data[KEY_DEBUG];
			}
			
			return value;
		}
		set { data[KEY_DEBUG] = value; }
	}

	#endregion

	#region Public Methods
	
	public void LoadFile()
	{
		// Resources.Load takes the asset name without its extension and searches every Resources
		// folder.
		string json = Resources.Load<TextAsset>(ASSETFILE_NAME).text;
		LoadConfigFromAsset(json);
	}
	
	private void LoadConfigFromAsset(string configObjectsText)
	{
		// Null or empty text leaves data untouched, so every getter returns its fallback.
		if(!string.IsNullOrEmpty(configObjectsText))
		{
			// MiniJSON yields Dictionary<string, object> for objects and List<object> for arrays,
			// and only the first element of "config" is read.
			var dict = MiniJSON.Json.Deserialize(configObjectsText) as Dictionary<string, object>;
			var cfgList = dict["config"] as IList;
			
			var cfgDict = (Dictionary<string, object>)cfgList[0];	
			
			// Unlike the getters, loading has no fallback for missing keys: each key read here
			// must be present, or the dictionary indexer throws KeyNotFoundException. A non-string
			// value becomes null through "as", and Parse then returns DEV.
			Backend = Parse(typeof(GamedoniaBackend_t), cfgDict[KEY_BACKEND] as string, GamedoniaBackend_t.DEV);
			Environment = Parse(typeof(GamedoniaEnvironment_t), cfgDict[KEY_ENVIRO] as string, GamedoniaEnvironment_t.DEV);
			
			DevSecret = (string)cfgDict[KEY_DEV_SECRET];
			ProSecret = (string)cfgDict[KEY_PRO_SECRET];
			DevDevApiKey = (string)cfgDict[KEY_DEV_DEV_API];
			DevLiveApiKey = (string)cfgDict[KEY_DEV_LIVE_API];
			ProDevApiKey = (string)cfgDict[KEY_PRO_DEV_API];
			ProLiveApiKey = (string)cfgDict[KEY_PRO_LIVE_API];
			
			VersionName = (string)cfgDict[KEY_VERSIONNAME];
			// MiniJSON parses whole numbers as long, so a direct (int) cast on the boxed value
			// would throw where Convert.ToInt32 succeeds.
			VersionNumber = Convert.ToInt32(cfgDict[KEY_VERSIONNUMBER]);
			VersionRevision = (string)cfgDict[KEY_VERSIONREVISION];
			FacebookAppLink = (string)cfgDict[KEY_FBAPPLINK];
			
			// The JSON value must be a literal true or false, because a quoted string fails this
			// cast.
			Debug = (bool)cfgDict[KEY_DEBUG];
		}
	}

	public void SaveChangesFile ()
	{
	}
	#endregion

	#region Utilty Scripts

	/// <summary>
	/// Enum.Parse is case-sensitive and also accepts numeric strings. Any exception yields
	/// default(T) and false, including null, empty or unknown names, or a T that differs from
	/// enumType.
	/// </summary>
	public static bool TryParse<T>(Type enumType, string candidate, out T result)
	{
		bool didParse = true;
		try {
			result = (T)Enum.Parse(enumType, candidate);
		} catch {
			result = default(T);
			didParse = false;
		}
		return didParse;
	}

	/// <summary>
	/// For example, Parse(typeof(GamedoniaBackend_t), "nope", GamedoniaBackend_t.DEV) hits the
	/// catch in TryParse and returns DEV.
	/// </summary>
	public static T Parse<T>(Type enumType, string candidate, T defaultT = default(T))
	{
		T result; 
		result = default(T);
		if (!TryParse<T>(enumType, candidate, out result))
		{
			result = defaultT;
		}
		return result;
	}
	
	
	#endregion
	

	#region Gamedonia Connectors

	public string GetCurrentSecret()
	{
		var secret = string.Empty;
		
		// Any Backend value other than DEV selects the pro secret.
		secret = Backend == GamedoniaBackend_t.DEV ? DevSecret : ProSecret;

		return secret;
	}

	public string GetCurrentApiKey()
	{
		string apiKey = string.Empty;

		// Backend picks the dev or pro pair, then Environment picks its dev or live member. For
		// example, Backend DEV with a non-DEV Environment returns DevLiveApiKey.
		apiKey = Backend == GamedoniaBackend_t.DEV ? 
			Environment == GamedoniaEnvironment_t.DEV ? DevDevApiKey : DevLiveApiKey : 
			Environment == GamedoniaEnvironment_t.DEV ? ProDevApiKey : ProLiveApiKey;

		return apiKey;
	}

	#endregion

	#region Project Version

	public string GetVersion()
	{
		string version = string.Empty;

		version = VersionName;

		return version;
	}
	
	public string GetFullVersion()
	{
		string version = string.Empty;
		
		// For example, VersionName "1.2" and VersionRevision "5" give "1.2.5", and two missing
		// values give ".".
		version = VersionName + "." + VersionRevision;
		
		return version;
	}

	#endregion
}
