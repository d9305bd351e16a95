using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The game's texts by key, in one language at a time. The languages are the text assets of the
/// languages bundle, each named after its culture ("en", "es") and holding a JSON object of key and
/// text. Until that bundle is loaded the texts are the few of the loading screen that ship with the
/// game (Resources/en); for a key with no text, Get gives the key itself.
/// </summary>
public class Localization : MonoBehaviour
{
	public enum StringModifier { NONE, TO_UPPER }

	private const string LANGUAGE_PREFS_KEY = "language";
	private const string DEFAULT_LANGUAGE = "en";

	private static Localization mInstance;

	private string mDeviceLanguage;
	private AssetBundle mBundle;
	private string mTextsLanguage;
	private List<TextAsset> mLanguages = new List<TextAsset>();
	private Dictionary<string, object> mTexts = new Dictionary<string, object>();

	public static Localization Instance { get { return mInstance; } }

	void Awake()
	{
		// First instance persists across scene loads; any later copy destroys itself.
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
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	public List<TextAsset> Languages
	{
		get
		{
			Refresh();
			return mLanguages;
		}
	}

	/// <summary>
	/// The language chosen in the settings, or else the device's one. Setting it keeps the choice,
	/// tells the server (setlanguaje) and shows every visible UILocalize again in the new language.
	/// </summary>
	public string CurrentLanguage
	{
		get
		{
			if (PlayerPrefs.HasKey(LANGUAGE_PREFS_KEY))
			{
				return PlayerPrefs.GetString(LANGUAGE_PREFS_KEY);
			}
			if (mDeviceLanguage == null)
			{
				mDeviceLanguage = DeviceLanguage();
			}
			return mDeviceLanguage;
		}
		set
		{
			PlayerPrefs.SetString(LANGUAGE_PREFS_KEY, value);
			BackendRequests.SetLanguage(value, null);
			foreach (UILocalize label in FindObjectsOfType<UILocalize>())
			{
				label.Localize();
			}
		}
	}

	public CultureInfo CurrentCulture
	{
		get { return CultureInfo.GetCultureInfo(CurrentLanguage); }
	}

	public string Get(string key, params string[] args)
	{
		return Get(key, StringModifier.NONE, args);
	}

	/// <summary>
	/// Arguments fill the text's {0}, {1}... in order.
	/// </summary>
	public string Get(string key, StringModifier modifier, params string[] args)
	{
		Refresh();
		object text;
		if (key == null || !mTexts.TryGetValue(key, out text))
		{
			return key;
		}

		string result = args.Length > 0 ? string.Format((string)text, args) : (string)text;
		return modifier == StringModifier.TO_UPPER ? result.ToUpper(CurrentCulture) : result;
	}

	/// <summary>
	/// Reads the languages again when the bundle or the language has changed since the last read.
	/// A language with no asset falls back to the default one.
	/// </summary>
	private void Refresh()
	{
		AssetManagerGD manager = AssetManagerGD.Instance;
		AssetBundle bundle = (manager == null) ? null : manager.GetBundle(manager.languagesBundle);
		string language = CurrentLanguage;
		if (bundle == mBundle && language == mTextsLanguage)
		{
			return;
		}

		mBundle = bundle;
		mTextsLanguage = language;
		mLanguages.Clear();
		mTexts = new Dictionary<string, object>();
		if (bundle == null)
		{
			mTexts = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>(DEFAULT_LANGUAGE).text);
			return;
		}

		foreach (string assetName in bundle.GetAllAssetNames())
		{
			mLanguages.Add((TextAsset)bundle.LoadAsset(assetName, typeof(TextAsset)));
		}
		TextAsset texts = mLanguages.Find(l => l.name == language) ?? mLanguages.Find(l => l.name == DEFAULT_LANGUAGE);
		if (texts != null)
		{
			mTexts = (Dictionary<string, object>)Json.Deserialize(texts.text);
		}
	}

	/// <summary>
	/// The culture name of the device's language, e.g. "es" for Spanish.
	/// </summary>
	private static string DeviceLanguage()
	{
		foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
		{
			if (culture.EnglishName == Application.systemLanguage.ToString())
			{
				return culture.Name;
			}
		}
		return DEFAULT_LANGUAGE;
	}
}
