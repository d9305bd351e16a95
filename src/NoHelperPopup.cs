/*
 * Offers the player a missing helper by one of three routes: watch a rewarded video, buy the
 * helper with credits, or go to the shop. Show stores the helper type and result callback, then
 * Init picks localized texts and the shop id, looks up the matching shop entry and decides which
 * button is shown. The callback receives true after a finished video and false after a successful
 * purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;

public class NoHelperPopup : MonoBehaviour
{
	#region constants

	#region title constants

	/// <summary>
	/// Localization keys; titles are fetched upper-cased through the Title setter.
	/// </summary>
	private const string SCOUT_NO_HELPER_TITLE = "advertisement_title_for_scout";
	private const string LAWYER_NO_HELPER_TITLE = "advertisement_title_for_lawyer";
	private const string MEDIC_NO_HELPER_TITLE = "advertisement_title_for_medic";
	private const string FIELD_ASSISTANT_NO_HELPER_TITLE = "advertisement_title_for_field_assistant";

	#endregion

	#region text constants

	private const string SCOUT_NO_HELPER = "advertisement_for_scout";
	private const string LAWYER_NO_HELPER = "advertisement_for_lawyer";
	private const string MEDIC_NO_HELPER = "advertisement_for_medic";
	private const string FIELD_ASSISTANT_NO_HELPER = "advertisement_for_field_assistant";
	private const string SEE_ADD = "see_add";

	#endregion

	#region shopID constants

	/// <summary>
	/// Compared against each shop entry's "idShopItem" string in GetHelperItem.
	/// </summary>
	private const string SCOUT_SHOP_ID = "164";
	private const string LAWYER_SHOP_ID = "184";
	private const string MEDIC_SHOP_ID = "174";
	private const string FIELD_ASSISTANT_SHOP_ID = "194";

	#endregion

	#endregion

	#region class variables

	[SerializeField] private Text titleText;
	[SerializeField] private Text descriptionText;
	[SerializeField] private Text creditsAmount;
	[SerializeField] private Text buyButtonText;
	[SerializeField] private Image icon;

	[SerializeField] private GameObject videoButton;
	[SerializeField] private GameObject storeButton;

	#region not editable class variables

	/// <summary>
	/// Invoked with true for a completed ad and false for a completed purchase.
	/// </summary>
	private Action<bool> mOnHelperGot;
	private Enums.ShopItem_t mHelper;
	private string mHelperShopId;
	/// <summary>
	/// Null when no shop entry matched; the buy button text is then blank and BuyHelper does
	/// nothing.
	/// </summary>
	private ShopItem mHelperItem;
	/// <summary>
	/// Computed once in Init, so ShowAd acts on ad readiness as it was when the popup opened.
	/// </summary>
	private bool isVideoAvailable;

	#endregion

	#endregion

	#region class methods

	/// <summary>
	///  Call on start
	/// </summary>

	void Awake()
	{
		Hide();
	}

	/// <summary>
	///  Init this popup
	/// </summary>

	public void Show(Enums.ShopItem_t helper, Action<bool> onHelperGot)
	{
		// Stored before Init, since Init reads mHelper to choose texts and the shop id.
		mOnHelperGot = onHelperGot;
		mHelper = helper;
		Init();
		gameObject.SetActive(true);
	}

	/// <summary>
	///  Hide this popup
	/// </summary>

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void AdButton()
	{
		ShowAd();
	}

	public void BuyButton()
	{
		Hide();
		BuyHelper();
	}

	public void GoToStoreButton()
	{
		Hide();
		ScenesManagerBehaviour.Instance.GoToShopScene();
	}

	public void Close()
	{
		Hide();
	}

	#endregion

	#region getters/setters

	private string Description{
		set{descriptionText.text = Localization.Instance.Get(value);}
	}

	private string Title{
		set{titleText.text = Localization.Instance.Get(value, Localization.StringModifier.TO_UPPER);}
	}

	private string Icon{
		// The key is the helper enum name, for example "SCOUT"; the dictionary indexer throws if
		// that key is absent.
		set{icon.sprite = CacheBehaviour.Instance.resourcesDictionary.Dictionary[value];}
	}

	#endregion

	#region private methods

	private void Init()
	{
		// Set no helper message and title
		string messageId = string.Empty;
		string titleId = string.Empty;
		// Helper types not listed leave both text ids empty and keep whatever mHelperShopId held
		// before.
		switch(mHelper)
		{
		case Enums.ShopItem_t.SCOUT:
			titleId = SCOUT_NO_HELPER_TITLE;
			messageId = SCOUT_NO_HELPER;
			mHelperShopId = SCOUT_SHOP_ID;
			break;
		case Enums.ShopItem_t.MEDIC:
			titleId = MEDIC_NO_HELPER_TITLE;
			messageId = MEDIC_NO_HELPER;
			mHelperShopId = MEDIC_SHOP_ID;
			break;
		case Enums.ShopItem_t.LAWYER:
			titleId = LAWYER_NO_HELPER_TITLE;
			messageId = LAWYER_NO_HELPER;
			mHelperShopId = LAWYER_SHOP_ID;
			break;
		case Enums.ShopItem_t.FIELD_ASSISTANT:
			titleId = FIELD_ASSISTANT_NO_HELPER_TITLE;
			messageId = FIELD_ASSISTANT_NO_HELPER;
			mHelperShopId = FIELD_ASSISTANT_SHOP_ID;
			break;
		}			

		// All four checks must hold for the video option to appear.
		isVideoAvailable = Advertisement.isSupported 
			&& Advertisement.isInitialized 
			&& !Advertisement.isShowing
			&& Advertisement.IsReady();

		// Exactly one of the two buttons is visible: the video button when an ad is ready,
		// otherwise the store button.
		videoButton.SetActive(isVideoAvailable);
		storeButton.SetActive(!isVideoAvailable);

		creditsAmount.text = Account.Instance.Credits.ToString();
		Title = titleId;
		Icon = mHelper.ToString();
		Description = messageId;
		mHelperItem = GetHelperItem();
		buyButtonText.text = mHelperItem != null ? mHelperItem.Credits.ToString() : string.Empty;
	}

	private void ShowAd()
	{		
		if(isVideoAvailable)
		{
			ShowOptions options = new ShowOptions();
			options.resultCallback = OnShowAdDone;
			// The result arrives later in OnShowAdDone; the popup hides right after the request,
			// so the callback runs with the popup already closed.
			Advertisement.Show("rewardedVideo", options);
			Hide();
		}
		else
			ScenesManagerBehaviour.Instance.GoToShopScene();
	}

	private void OnShowAdDone(ShowResult result)
	{
		// Only a finished video grants the helper; skipped or failed videos are only logged.
		switch(result)
		{
		case ShowResult.Finished:
			Debug.Log("Video completed.");
			if(mOnHelperGot != null)
				mOnHelperGot(true);
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("Video was skipped.");
			break;
		case ShowResult.Failed:
			Debug.LogError("Video failed to show.");
			break;
		}	
	}

	private void BuyHelper()
	{
		if(mHelperItem != null)
		{
			// Example: with 50 credits and an item costing 60, the purchase is refused and a
			// warning popup opens whose callback goes to the shop.
			if(Account.Instance.Credits >= mHelperItem.Credits)
			{
				BackendRequests.BuyItem(mHelperItem.Id, OnBuyItemDone);
			}
			else
			{
				PredefinedWarningPopups.Instance.NotEnoughCredits(delegate()
					{
						ScenesManagerBehaviour.Instance.GoToShopScene();
					});
			}
		}
	}

	private void OnBuyItemDone(bool success, object data)
	{
		if(success)
		{
			// On success the response is cast to a dictionary and its "credits" value becomes the
			// new balance, after the helper callback has run.
			Dictionary<string, object> outputData = (Dictionary<string, object>)data;

			int credits = Convert.ToInt32(outputData["credits"]);

			if(mOnHelperGot != null)
				mOnHelperGot(false);

			Account.Instance.Credits = credits;
		}
		else
		{
			Dictionary<string, object> outputData = data as Dictionary<string, object>;
			
			// Failures go to the error handler with code 0 and the response, which may be null if
			// it was not a dictionary.
			ErrorHandler.Instance.ServerError(0, outputData);
		}
	}

	/// <summary>
	/// Gets helper item asociated with mHelperShopId
	/// </summary>
	private ShopItem GetHelperItem()
	{
		ShopItem item = null;
		// Get all shop items
		List<object> shopItems = (List<object>)StoreManager.Instance.ShopItems["oneItem"];

		bool find = false;
		// Linear scan that stops at the first entry whose id matches, through the find flag.
		for(int i = 0; i < shopItems.Count && !find; i++)
		{
			// Get attributes of the current shop item
			Dictionary<string, object> auxShopItem = (Dictionary<string, object>)shopItems[i];
			
			// Get shop item id
			string id = auxShopItem["idShopItem"] as string;
			
			// If we have it!
			if(id.Equals(mHelperShopId))
			{
				string name = auxShopItem["name"] as string;
				int quantity = Convert.ToInt32(auxShopItem["quantity"]);
				string actionId = auxShopItem["icon"] as string;
				Enums.ShopItem_t type = (Enums.ShopItem_t)Convert.ToInt32(auxShopItem["type"]);
				string description = auxShopItem["description"] as string;
				string texture = string.Empty;
				int credits = Convert.ToInt32(auxShopItem["credits"]);
				
				string price = string.Empty;
				int stock = 0;
				// The envelope type is read from the data only for ENVELOPE items; every other
				// type keeps BASIC.
				Packet.Packet_t typeEnvelope = Packet.Packet_t.BASIC;
				if(type == Enums.ShopItem_t.ENVELOPE)
				{
					typeEnvelope = (Packet.Packet_t)Convert.ToInt32(auxShopItem["typeEnvelope"]);
				}
				
				// The item is built with an empty second string, an empty price and a 0 for the
				// eighth argument; only the id, name, description, quantity, credits, icon and
				// types come from the data.
				item = new ShopItem(id, string.Empty, name, description, quantity, price, credits, 0, actionId, typeEnvelope, type);
				                                   
				find = true;
			}
		}

		return item;
	}


	#endregion
}
