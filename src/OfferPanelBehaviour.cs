/*
 * Shows a single offer in a panel, either a rewarded video that grants a resource or a paid shop
 * offer, and carries out the chosen action. Show fills the labels through Init, which stores
 * either itemToGive for a video or offerToBuy for a purchase. ButtonClicked then takes the
 * matching path. A video runs the ad, and when it finishes the reward is requested from the
 * backend and the returned counts are copied into Account. A purchase registers a pre-purchase
 * with the backend, then hands the product to StoreManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class OfferPanelBehaviour : MonoBehaviour
{
	const string OFFERS_POPUP_MESSAGE = "offers_popup_message";
	const string VIDEO_POPUP_MESSAGE = "video_popup_message";
	const string WATCH_VIDEO = "see_add";
	
	const string CREDITS_KEY = "credits";
	const string TICKETS_KEY = "tickets";
	const string ENERGY_DRINKS_KEY = "energy_drinks";
	const string BASIC_PACKETS_KEY = "basic_packets_key";
	const string ADVANCED_PACKETS_KEY = "advanced_packets_key";
	const string PREMIUM_PACKETS_KEY = "premium_packets_key";
	const string EQUIPMENT_PACKETS_KEY = "equipment_packets_key";
	const string SCOUTS_KEY = "scouts_key";
	const string MEDICS_KEY = "medics_key";
	const string LAWYERS_KEY = "lawyers_key";
	const string FIELD_ASSISTANTS_KEY = "field_assistants_key";

	[SerializeField]
	private Text messageLabel;
	[SerializeField]
	private Text buttonTextLabel;
	[SerializeField]
	private Image resourceImage;
	[SerializeField]
	private Image videoButtonImage;

	/// <summary>
	/// Set by Init and read by ButtonClicked to choose between the video path and the purchase
	/// path.
	/// </summary>
	private bool isVideo;
	/// <summary>
	/// Kept after the panel hides, because the ad result arrives later in OnShowAdDone and needs
	/// the reward type, quantity and envelope data.
	/// </summary>
	private OffersPopupBehaviour.OfferPopupItemInfo itemToGive;
	/// <summary>
	/// Stays null when the offer id is not found or has expired, and in that case BuyOffer does
	/// nothing.
	/// </summary>
	private OfferItem offerToBuy;

	/// <summary>
	/// Raised by Hide before the panel is deactivated, so listeners run while the panel is still
	/// active.
	/// </summary>
	public event Action OnHidePanel;

	/// <summary>
	/// Starts hidden, so the panel only appears once Show is called.
	/// </summary>
	void Awake(){
		gameObject.SetActive(false);
	}
	
	public void Show(OffersPopupBehaviour.OfferPopupItemInfo item){
		gameObject.SetActive(true);
		Init(item, PlayVideo);
	}

	public void Hide(){
		if(OnHidePanel != null)
			OnHidePanel();

		gameObject.SetActive(false);
	}

	public void ButtonClicked(){
		if(isVideo)
			PlayVideo();
		else
			BuyOffer();
	}

	/// <summary>
	/// Builds the text and sprite for one of the two modes, then writes all four UI fields together
	/// at the end. If a purchase offer is not found, the message, button text and sprite are left
	/// empty or null.
	/// </summary>
	void Init(OffersPopupBehaviour.OfferPopupItemInfo item, Action videoAction){
		isVideo = item.IsVideo;
		int quantity = item.Quantity;
		string message = string.Empty;
		string buttonText = string.Empty;
		Sprite itemSprite = null;

		if(isVideo) {
			buttonText = Localization.Instance.Get(WATCH_VIDEO, Localization.StringModifier.TO_UPPER);
			itemSprite = GetItemSprite(item);

			int amount = item.Quantity;
			string description = GetItemDescription(item);
			message = Localization.Instance.Get(VIDEO_POPUP_MESSAGE, amount.ToString(), description);

			itemToGive = item;
		} else {
			string idShopItem = item.IdShopItem;
			OfferItem offerItem = GetOfferItem(idShopItem);

			if(offerItem != null) {
				string description = Localization.Instance.Get(offerItem.Description);
				message = Localization.Instance.Get(OFFERS_POPUP_MESSAGE, description, offerItem.Price);
				buttonText = offerItem.Price;

				// The offer icon is loaded as a texture from the offer-items bundle and wrapped in
				// a sprite that covers the whole texture.
				Texture2D icon = AssetManagerGD.Instance.GetAssetFromBundle(AssetManagerGD.Instance.offerItemsBundle, offerItem.Icon) as Texture2D;
				itemSprite = Sprite.Create(icon, new Rect(0,0, icon.width, icon.height), Vector2.zero);

				offerToBuy = offerItem;
			}
		}

		// The video icon on the button is only visible in video mode.
		videoButtonImage.enabled = isVideo;
		messageLabel.text = message;
		buttonTextLabel.text = buttonText;
		resourceImage.sprite = itemSprite;
	}

	/// <summary>
	/// Searches the "popupOffers" list in StoreManager for the first entry whose idShopItem
	/// matches. The loop stops at that match even when the offer has expired, and null is returned
	/// in that case.
	/// </summary>
	OfferItem GetOfferItem(string itemId){
		OfferItem item = null;
		bool found = false;

		List<object> offers = (List<object>)StoreManager.Instance.ShopItems["popupOffers"];
		for (int i = 0; (i < offers.Count) && !found; i++) {
			Dictionary<string, object> data = (Dictionary<string, object>)offers[i] as Dictionary<string, object>;
			string idShopItem = data["idShopItem"] as string;

			if(idShopItem.Equals(itemId)){
				found = true;
				// availableUntil is stored in milliseconds and turned into a DateTime, which is
				// then compared with local time.
				DateTime availableUntil = DateUtil.DateFromMiliseconds(Convert.ToDouble(data["availableUntil"]));

				if(availableUntil >= DateTime.Now) {
					string idAndroid = data["idAndroid"] as string;
					string name = data["name"] as string;
					string description = data["description"] as string;
					List<object> itemsOffer = data["items"] as List<object>;
					string price = string.Empty;
					// The price shown is the store's localized price string for this product id,
					// not a value taken from the offer data.
					price = StoreManager.Instance.Products[idShopItem].metadata.localizedPriceString;
					string icon = data["icon"] as string;
					// This is the time left on the offer. For example, an offer that ends 90
					// seconds from now gives 90.
					double totalSeconds = (availableUntil - DateTime.Now).TotalSeconds;

					item = new OfferItem(idShopItem, idAndroid, name, description, itemsOffer, price, icon, Enums.ShopItem_t.OFFER, totalSeconds);
				}
			}
		}

		return item;
	}

	/// <summary>
	/// Finds the sprite by the enum name of the item type. Envelopes use the name of their packet
	/// type instead, so each packet kind can have its own sprite. TryGetValue leaves the result
	/// null when no sprite matches.
	/// </summary>
	Sprite GetItemSprite(OffersPopupBehaviour.OfferPopupItemInfo item) {
		Sprite itemSprite = null;
		Dictionary<string, Sprite> resources = CacheBehaviour.Instance.resourcesDictionary.Dictionary;

		string id = item.Type.ToString();
		if(item.Type == Enums.ShopItem_t.ENVELOPE)
			id = ((Packet.Packet_t)item.EnvelopeType).ToString();
		
		resources.TryGetValue(id, out itemSprite);

		return itemSprite;
	}

	/// <summary>
	/// The ad is shown only when the ad service is supported, initialized, idle and ready.
	/// Otherwise a no-videos warning is shown. In both cases the panel hides at once, and the
	/// reward is handled later in OnShowAdDone.
	/// </summary>
	private void PlayVideo() {
		if(Advertisement.isSupported && Advertisement.isInitialized && !Advertisement.isShowing && Advertisement.IsReady()) {
			ShowOptions options = new ShowOptions();
			options.resultCallback = OnShowAdDone;
			Advertisement.Show("rewardedVideo", options);
		}
		else {
			PredefinedWarningPopups.Instance.NoVideosError();
		}

		Hide();
	}

	/// <summary>
	/// Only a finished video asks the backend for the reward. Skipped and failed results are just
	/// logged.
	/// </summary>
	private void OnShowAdDone(ShowResult result) {
		switch(result) {
		case ShowResult.Finished:
			Debug.Log("Video completed.");
			BackendRequests.GetVideoReward((int)itemToGive.Type, itemToGive.Quantity, itemToGive.EnvelopeType, itemToGive.EnvelopeId, OnAdCompleteDone);
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("Video was skipped.");
			break;
		case ShowResult.Failed:
			Debug.LogError("Video failed to show.");
			break;
		}
	}

	/// <summary>
	/// Turns the item type, or for envelopes the packet type, into a localization key for the
	/// resource name. That name is placed in the video message next to the amount.
	/// </summary>
	string GetItemDescription(OffersPopupBehaviour.OfferPopupItemInfo item){
		string description = string.Empty;

		Enums.ShopItem_t type = item.Type;
		string key = string.Empty;
		switch(type){
		case Enums.ShopItem_t.CREDIT:
			key = CREDITS_KEY;
			break;
		case Enums.ShopItem_t.TICKET:
			key = TICKETS_KEY;
			break;
		case Enums.ShopItem_t.ENERGY_DRINK:
			key = ENERGY_DRINKS_KEY;
			break;
		case Enums.ShopItem_t.ENVELOPE:
			switch((Packet.Packet_t)item.EnvelopeType){
			case Packet.Packet_t.BASIC:
				key = BASIC_PACKETS_KEY;
				break;
			case Packet.Packet_t.ADVANCED:
				key = ADVANCED_PACKETS_KEY;
				break;
			case Packet.Packet_t.PREMIUM:
				key = PREMIUM_PACKETS_KEY;
				break;
			case Packet.Packet_t.EQUIPMENTS:
				key = EQUIPMENT_PACKETS_KEY;
				break;
			}
			break;
		case Enums.ShopItem_t.SCOUT:
			key = SCOUTS_KEY;
			break;
		case Enums.ShopItem_t.MEDIC:
			key = MEDICS_KEY;
			break;
		case Enums.ShopItem_t.LAWYER:
			key = LAWYERS_KEY;
			break;
		case Enums.ShopItem_t.FIELD_ASSISTANT:
			key = FIELD_ASSISTANTS_KEY;
			break;
		}
		description = Localization.Instance.Get(key);

		return description;
	}

	/// <summary>
	/// On success the returned resource counts replace the values in Account. On failure the data
	/// goes to the shared server-error handler.
	/// </summary>
	void OnAdCompleteDone(bool success, object data){
		if (success) {
			Dictionary<string, object> _data = data as Dictionary<string, object>;
			RefreshResources(_data);
		} else {
			Dictionary<string, object> _data = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError (0, _data, null, ErrorHandler.auth_type.none);
		}
	}
	
	/// <summary>
	/// The new totals from the server overwrite Account values directly rather than being added to
	/// them. The credits key feeds Account.Credits.
	/// </summary>
	void RefreshResources(Dictionary<string, object> resourcesInfo){
		int cards = Convert.ToInt32(resourcesInfo[CREDITS_KEY]);
		int energyDrinks = Convert.ToInt32(resourcesInfo["energyDrinks"]);
		int tickets = Convert.ToInt32(resourcesInfo[TICKETS_KEY]);
		bool hasPackets = (bool)resourcesInfo["hasPackets"];
		
		int scouts = Convert.ToInt32(resourcesInfo["scout"]);
		int medics = Convert.ToInt32(resourcesInfo["medic"]);
		int lawyers = Convert.ToInt32(resourcesInfo["lawyer"]);
		int fieldAssistants = Convert.ToInt32(resourcesInfo["fieldAssistant"]);
		
		Account.Instance.HasPackets = hasPackets;
		Account.Instance.Credits = cards;
		Account.Instance.EnergyDrinks = energyDrinks;
		Account.Instance.Tickets = tickets;
		
		Account.Instance.Scouts = scouts;
		Account.Instance.Medics = medics;
		Account.Instance.Lawyers = lawyers;
		Account.Instance.FieldAssistants = fieldAssistants;
	}

	/// <summary>
	/// The shop item id is stored in StoreManager before the pre-purchase request, so it is already
	/// set when the purchase continues.
	/// </summary>
	private void BuyOffer() {
		if(offerToBuy != null) {
			StoreManager.Instance.ShopItemId = offerToBuy.Id;
			BackendRequests.PreBuyShopItem(offerToBuy.Id, PreBuyShopItemDone);
		}
	}

	/// <summary>
	/// The pre-purchase id from the server is stored first, because the store purchase started
	/// right after it belongs to that pre-purchase. The panel hides whether the request succeeded
	/// or failed.
	/// </summary>
	void PreBuyShopItemDone(bool success, object data){
		if (success) {
			Dictionary<string, object> _data = (Dictionary<string, object>) data;
			string preBuyItemId = (string)_data["idPrePurchase"];
			StoreManager.Instance.PreBuyId = preBuyItemId;
			
			LoadingPopupBehaviour.Instance.Show(false, null);
			StoreManager.Instance.BuyStoreProduct(offerToBuy.Id);
		} else {
			Dictionary<string, object> _data = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError (0, _data, null, ErrorHandler.auth_type.none);
		}
		
		Hide();
	}
	
	void OnTestBuyItemDone(bool success, object data){
		if(success){
			Dictionary<string, object> purchaseData = (Dictionary<string, object>)data;
			int cardCredits = Convert.ToInt32(purchaseData["cardCredits"]);
			int energyDrinks = Convert.ToInt32(purchaseData["energyDrinks"]);
			int credits = Convert.ToInt32(purchaseData["credits"]);
			int tickets = Convert.ToInt32(purchaseData[TICKETS_KEY]);
			bool hasPackets = (bool)purchaseData["hasPackets"];
			
			int scouts = Convert.ToInt32(purchaseData["scout"]);
			int medics = Convert.ToInt32(purchaseData["medic"]);
			int lawyers = Convert.ToInt32(purchaseData["lawyer"]);
			int fieldAssistants = Convert.ToInt32(purchaseData["fieldAssistant"]);
			
			int achievementPoints = Convert.ToInt32(purchaseData["achievementPoints"]);
			
			//PURCHASE
			Account.Instance.CardCredits = cardCredits;
			Account.Instance.EnergyDrinks = energyDrinks;
			Account.Instance.Credits = credits;
			Account.Instance.Tickets = tickets;
			Account.Instance.HasPackets = hasPackets;
			
			Account.Instance.Scouts = scouts;
			Account.Instance.Medics = medics;
			Account.Instance.Lawyers = lawyers;
			Account.Instance.FieldAssistants = fieldAssistants;
			
			Account.Instance.Achievements = achievementPoints;

			RewardsNotificationManager.Instance.RewardsConsecutionCheck(data, null);
		}
		else{
			Dictionary<string, object> _data = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, _data, null, ErrorHandler.auth_type.none);
		}
	}
}
