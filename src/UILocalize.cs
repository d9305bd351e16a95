using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the localized text of its key in the Text beside it, on enable, when the key is set and
/// when the language changes. An empty key leaves the text as it is.
/// </summary>
public class UILocalize : MonoBehaviour
{
	[SerializeField] private string key;

	public string Key
	{
		get { return key; }
		set
		{
			key = value;
			Localize();
		}
	}

	void OnEnable()
	{
		Localize();
	}

	public void Localize()
	{
		if (!string.IsNullOrEmpty(key))
		{
			GetComponent<Text>().text = Localization.Instance.Get(key);
		}
	}
}
