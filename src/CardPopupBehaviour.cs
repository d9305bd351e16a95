using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The album's popup for one owned player card: the card with its copies, the player's full name
/// and special ability, and the upgrade that spends copies and card credits for the next level.
/// OnCardInfoUpdated reports the card's new copies and level to the album.
/// </summary>
public class CardPopupBehaviour : MonoBehaviour
{
	// Three levels per rarity, bronze to gold, so levels run 0 to 8.
	private const int MAX_LEVEL = 3 * PlayerCard.LEVELS_PER_RARITY - 1;

	[SerializeField] private VisualCardPlayer visualCard;
	[SerializeField] private Text playerName;
	[SerializeField] private GameObject specialAbility;
	[SerializeField] private Text specialAbilityName;
	[SerializeField] private Text specialAbilityDescription;
	[SerializeField] private Button upgradeButton;

	private static CardPopupBehaviour mInstance;

	private PlayerCard mCard;
	private bool mInTeam;
	private int mTokens;

	public event Action<string, int, int> OnCardInfoUpdated;

	public static CardPopupBehaviour Instance
	{
		get { return mInstance; }
	}

	void Awake()
	{
		// Only the first popup becomes the shared instance; a later copy destroys its object.
		if (mInstance == null)
		{
			mInstance = this;
			Hide();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void ShowCard(PlayerCard card, bool inTeam, int tokens)
	{
		mCard = card;
		mInTeam = inTeam;
		mTokens = tokens;
		Init();
		gameObject.SetActive(true);
		AudioManager.Instance.PlayOpenInfoPopup();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The server checks the copies and card credits the next level costs; a refusal comes back
	/// as an error.
	/// </summary>
	public void Upgrade()
	{
		if (mCard != null && mCard.Level < MAX_LEVEL)
		{
			BackendRequests.UpgradeCard(mCard.Id, mTokens, mInTeam, OnUpgradeDone);
		}
	}

	private void Init()
	{
		visualCard.NumTokens = mTokens;
		visualCard.InTeam = mInTeam;
		visualCard.ShowCard(mCard, true, false);
		playerName.text = mCard.LongName;
		specialAbility.SetActive(!string.IsNullOrEmpty(mCard.SpecialAbilityId));
		specialAbilityName.text = Localization.Instance.Get("sa_" + mCard.SpecialAbilityId) + ":";
		specialAbilityDescription.text = Localization.Instance.Get("sa_desc_" + mCard.SpecialAbilityId);
		upgradeButton.interactable = mCard.Level < MAX_LEVEL;
	}

	private void OnUpgradeDone(bool success, object data)
	{
		Dictionary<string, object> result = data as Dictionary<string, object>;
		if (success)
		{
			// The level setter rebuilds the card's attack and defense for the new level.
			mCard.Level = Convert.ToInt32(result["level"]);
			mTokens = Convert.ToInt32(result["tokens"]);
			Account.Instance.CardCredits = Convert.ToInt32(result["cardCredits"]);
			Init();
			if (OnCardInfoUpdated != null)
			{
				OnCardInfoUpdated(mCard.Id, mTokens, mCard.Level);
			}
		}
		else
		{
			ErrorHandler.Instance.ServerError(0, result, null, ErrorHandler.auth_type.none);
		}
	}
}
