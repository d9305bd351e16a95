/*
 * Runs one tactic card in the pre-match screen, either the user's or the rival's. Init records the
 * side and the tactic; only the user's card is shown face up with its name. Clicking the user's
 * card opens the tactics popup, and accepting a new choice sends it to the backend, whose reply
 * updates the account, the stored match info and the card. Clicking the rival's card before it is
 * revealed offers a scout item; a successful scout request plays the flip animation, and FlipCard
 * later reveals the stored tactic.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PreGameTacticsBehaviour : MonoBehaviour
{
	[SerializeField]
	private TacticsCompBehaviour tacticsPopup;
	[SerializeField]
	private Image tacticCard;
	[SerializeField]
	private Text tacticNameLabel;
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private AnimationClip flipAnimationClip;

	private bool rivalTacticFliped;

	private bool isUser;
	private int playerTactic;

	#region LIFE_CYCLE
	#endregion

	#region GETTERS_SETTERS
	/// <summary>
	/// Write-only: the tactic id serves as the string key for the cached sprite, and as the suffix
	/// of the "tactic_" localization key, shown in upper case.
	/// </summary>
	public int Tactic
	{
		set
		{
			tacticCard.sprite = CacheBehaviour.Instance.tacticsDictionary.Dictionary[value.ToString()];

			string lbl = "tactic_" + value;
			tacticNameLabel.enabled = true;
			tacticNameLabel.text = Localization.Instance.Get(lbl, Localization.StringModifier.TO_UPPER);
		}
	}
	#endregion

	#region PUBLIC_METHODS
	public void Init(bool isUser, int playerTactic)
	{
		this.isUser = isUser;
		this.playerTactic = playerTactic;
		if (isUser)
		{
			Tactic = playerTactic;
		}

		// Rival cards keep their name hidden until FlipCard sets Tactic, which re-enables the
		// label.
		tacticNameLabel.enabled = isUser;
	}
	public void OnButtonClicked()
	{
		if (isUser)
		{
			OnUserButtonClicked();
		}
		else
		{
			OnRivalButtonClicked();
		}
	}

	public void OnAcceptTacticsClicked()
	{
		// Selection 0 means nothing was chosen and does nothing. Choosing the current account
		// tactic only closes the popup, so the backend is called only for a real change.
		if (tacticsPopup.SelectedTactic != 0 && tacticsPopup.SelectedTactic != Account.Instance.Tactic)
		{
			BackendRequests.SetTactic(tacticsPopup.SelectedTactic, SetTacticDone);
		}
		else if(tacticsPopup.SelectedTactic == Account.Instance.Tactic)
		{
			tacticsPopup.Hide();
		}
	}
	#endregion

	#region PRIVATE_METHODS
	private void OnUserButtonClicked()
	{
		tacticsPopup.Show();
	}

	public void OnCloseTacticClicked()
	{
		tacticsPopup.Hide();
	}

	private void OnRivalButtonClicked()
	{
		if (!rivalTacticFliped)
		{
			HelperPopsUpManager.Instance.Show(Enums.ShopItem_t.SCOUT, isVideoReward => 
			{
				LoadingPopupBehaviour.Instance.Show(false);
				UseScout(isVideoReward);
			});
		}
	}

	private void UseScout(bool isVideoReward)
	{
        BackendRequests.UseScout(isVideoReward, (success, data) =>
        {
            if (success)
            {
                // The animation starts before the scout count is read from the reply; the tactic
                // is revealed only when FlipCard runs.
                PlayFlipAnimation();	
                Dictionary<string, object> dataDictionary = data as Dictionary<string, object>;
                Account.Instance.Scouts = Convert.ToInt32(dataDictionary["scout"]);
            }
            else
            {
                ErrorHandler.Instance.ServerError(0, null, null, ErrorHandler.auth_type.none);
            }
            LoadingPopupBehaviour.Instance.Hide(false);
        });
	}

	private void PlayFlipAnimation()
	{
		animator.Play(flipAnimationClip.name, -1, 0f);
	}

	private void FlipCard()
	{
		// Once set, further rival clicks skip the scout popup.
		rivalTacticFliped = true;
		Tactic = playerTactic;
	}

	private void SetTacticDone(bool success, object data)
	{
		if (success)
		{
			Dictionary<string, object> dataDictionary = (Dictionary<string, object>)data;
			int tacticId = Convert.ToInt32(dataDictionary["tacticId"]);
			Account.Instance.Tactic = tacticId;
			//Update match info
			if (InfoStorageManager.Instance.StoredMatchInfo != null)
			{
				InfoStorageManager.Instance.StoredMatchInfo.UserTactic = Account.Instance.Tactic;
			}
			Tactic = tacticId;
			tacticsPopup.Hide();							
		}
		else
		{
			ErrorHandler.Instance.ServerError(0, null, () =>
			{
				tacticsPopup.Hide();
			}, ErrorHandler.auth_type.none);
		}
	}
	#endregion
}
