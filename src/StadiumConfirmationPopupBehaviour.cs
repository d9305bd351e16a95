/*
 * Shows a purchase confirmation for one stadium card and sends the purchase to the backend. Show
 * passes the card to Init, which stores it, fills the labels and sprites, shows the previous
 * stadium if the cache has one, and decides whether the buy button is enabled. Buy sends the
 * stored card's Id, and the callback copies the returned stadium, credits and achievement points
 * into Account.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class StadiumConfirmationPopupBehaviour : MonoBehaviour {

	[SerializeField]
	private Text title;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private Text price;
	[SerializeField]
	private Text level;

	[SerializeField]
	private Text previousStadiumName;
	[SerializeField]
	private Image previousStadiumIcon;

	[SerializeField]
	private Button buyButton;

	[SerializeField]
	private ShopSceneBehaviour shopScene;

	private StadiumCard mStadiumItem;

	void Awake() {
		if (mInstance == null) {
			mInstance = this;
			Hide();
		} else {
			Destroy(gameObject);
		}
	}

	public static StadiumConfirmationPopupBehaviour Instance {
		get {
			return mInstance;
		}
	}

	private static StadiumConfirmationPopupBehaviour mInstance = null;

	public void Show(StadiumCard stadiumItem) {
		Init(stadiumItem);
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Buy() {
		BackendRequests.BuyItem(mStadiumItem.Id, OnUpgradeStadiumDone);
	}

	private void Init(StadiumCard stadiumItem) {
		mStadiumItem = stadiumItem;

		Title = mStadiumItem.Name;
		Icon = mStadiumItem.Id;
		Price = mStadiumItem.Cost;
		Level = mStadiumItem.Level;

		StadiumCard prevCard = CacheBehaviour.Instance.GetStadiumCard(mStadiumItem.Previous);		
		// The parent of the previous-name label is hidden when there is no previous card, so the
		// name and icon left over from an earlier card are not seen.
		previousStadiumName.transform.parent.gameObject.SetActive(prevCard != null);
		if(prevCard != null) {
			PreviousStadiumName = prevCard.Name;
			PreviousStadiumIcon = prevCard.Id;
		}

		// Only the next stadium is buyable. For example, with CurrentStadium 3, card Num 4 gives
		// current false and previous true, so it is enabled if the level is enough; Num 3 counts
		// as already owned, and Num 5 fails previous.
		bool current = mStadiumItem.Num <= Account.Instance.CurrentStadium;
		bool previous = mStadiumItem.Num - 1 <= Account.Instance.CurrentStadium;
		bool levelEnough = mStadiumItem.Level <= Account.Instance.Level;

		buyButton.interactable = !current && previous && levelEnough;
	}

	private string Title {
		set {
			title.text = Localization.Instance.Get(value, Localization.StringModifier.TO_UPPER);
		}
	}

	private string Icon {
		set {
			// The card Id is the sprite key; a Dictionary indexer throws KeyNotFoundException if
			// the key is missing.
			icon.sprite = CacheBehaviour.Instance.stadiumsDictionary.Dictionary[value];
		}
	}

	private int Price {
		set {
			price.text = value.ToString();
		}
	}

	private int Level {
		set {
			level.text = value.ToString ();
		}
	}

	private string PreviousStadiumName {
		set {
			previousStadiumName.text = value;
		}
	}

	private string PreviousStadiumIcon {
		set {
			previousStadiumIcon.sprite = CacheBehaviour.Instance.stadiumsDictionary.Dictionary[value];
		}
	}

	void OnUpgradeStadiumDone(bool success, object data) {
		if(success) {
			Dictionary<string, object> rolha = (Dictionary<string, object>)data;
			Account.Instance.CurrentStadium = Convert.ToInt32(rolha["idStadium"]);
			Account.Instance.Credits = System.Convert.ToInt32(rolha["credits"]);
			Account.Instance.Achievements = System.Convert.ToInt32(rolha["achievementPoints"]);
			RewardsNotificationManager.Instance.RewardsConsecutionCheck(data);
		} else {
			// Hide is handed to the error handler as its completion action.
			ErrorHandler.Instance.ServerError(0, null, () => { Hide(); });
		}
	}

}
