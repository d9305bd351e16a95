using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells why the signed-up screen refused a change: the team value would go over the cap, or the
/// player leaving the team is sanctioned or injured, with the matches left.
/// </summary>
public class InvalidChangePopupBehaviour : MonoBehaviour
{
	private const string KEY_PREFIX = "invalid_change_";
	private const string TITLE_SUFFIX = "_title";

	[SerializeField] private Text title;
	[SerializeField] private Text message;

	void Awake()
	{
		// Starts hidden; it only becomes visible through Show.
		Hide();
	}

	/// <summary>
	/// The text keys follow the reason, e.g. "invalid_change_sanctioned" and its "_title"; the
	/// condition is read only for a sanction or an injury.
	/// </summary>
	public void Show(SignedUpManager.invalid_change_t errorType, Condition condition)
	{
		string key = KEY_PREFIX + errorType.ToString().ToLower();
		title.text = Localization.Instance.Get(key + TITLE_SUFFIX, Localization.StringModifier.TO_UPPER);

		switch (errorType)
		{
		case SignedUpManager.invalid_change_t.SANCTIONED:
			message.text = Localization.Instance.Get(key, condition.NumSanctioned.ToString());
			break;
		case SignedUpManager.invalid_change_t.INJURED:
			message.text = Localization.Instance.Get(key, condition.Injured.ToString());
			break;
		case SignedUpManager.invalid_change_t.SANCTIONED_AND_INJURED:
			message.text = Localization.Instance.Get(key, condition.NumSanctioned.ToString(), condition.Injured.ToString());
			break;
		default:
			message.text = Localization.Instance.Get(key);
			break;
		}

		gameObject.SetActive(true);
		AudioManager.Instance.PlayOpenInfoPopup();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Close()
	{
		Hide();
	}
}
