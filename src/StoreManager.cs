using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The shop's catalogue and the store products sold for money. After each login it reads the shop
/// items (getshopitems) and starts the store with every item that has a store id (idAndroid). A money
/// purchase is pre-bought by the caller, which sets ShopItemId and PreBuyId first; then the store
/// takes the payment and its receipt goes to the server (buyshopitem), whose reply carries the new
/// balances.
/// </summary>
public class StoreManager : MonoBehaviour, IStoreListener
{
	private const string PURCHASE_ERROR = "purchase_error";

	private static StoreManager mInstance;

	private Dictionary<string, object> mShopItems = new Dictionary<string, object>();
	private Dictionary<string, Product> mProducts = new Dictionary<string, Product>();
	private Dictionary<string, string> mStoreIds = new Dictionary<string, string>();
	private IStoreController mController;

	public static StoreManager Instance
	{
		get { return mInstance; }
	}

	/// <summary>
	/// The item lists by group name ("credits", "resources", "envelopes", "helpers", "offers",
	/// "popupOffers", "oneItem"), as the server sends them.
	/// </summary>
	public Dictionary<string, object> ShopItems
	{
		get { return mShopItems; }
	}

	/// <summary>
	/// The store's products by shop item id; an item the store does not sell is missing.
	/// </summary>
	public Dictionary<string, Product> Products
	{
		get { return mProducts; }
	}

	public string ShopItemId { get; set; }
	public string PreBuyId { get; set; }

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		Account.Instance.OnLogin += OnLogin;
	}

	void OnDestroy()
	{
		if (mInstance == this && Account.Instance != null)
		{
			Account.Instance.OnLogin -= OnLogin;
		}
	}

	public void BuyStoreProduct(string shopItemId)
	{
		mController.InitiatePurchase(mProducts[shopItemId]);
	}

	// The offers popup reads the master data, which is loaded before any login.
	void OnLogin()
	{
		OffersPopupBehaviour.Instance.Init();
		BackendRequests.GetShopItems(OnGetShopItemsDone);
	}

	void OnGetShopItemsDone(bool success, object data)
	{
		if (success)
		{
			mShopItems = (Dictionary<string, object>)data;
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			mStoreIds = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> group in mShopItems)
			{
				List<object> items = group.Value as List<object>;
				if (items == null)
				{
					continue;
				}
				for (int i = 0; i < items.Count; i++)
				{
					Dictionary<string, object> item = (Dictionary<string, object>)items[i];
					if (item.ContainsKey("idAndroid"))
					{
						mStoreIds[(string)item["idShopItem"]] = (string)item["idAndroid"];
						builder.AddProduct((string)item["idAndroid"], ProductType.Consumable);
					}
				}
			}
			UnityPurchasing.Initialize(this, builder);
		}
		else
		{
			ErrorHandler.Instance.ServerError(0, data as Dictionary<string, object>, null, ErrorHandler.auth_type.none);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		mController = controller;
		mProducts = new Dictionary<string, Product>();
		foreach (KeyValuePair<string, string> ids in mStoreIds)
		{
			Product product = controller.products.WithID(ids.Value);
			if (product.availableToPurchase)
			{
				mProducts[ids.Key] = product;
			}
		}
	}

	// Without the store no product is sold.
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		mProducts = new Dictionary<string, Product>();
	}

	// The server checks the receipt and grants the item, so the store's part is complete.
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		BackendRequests.BuyShopItem(PreBuyId, ShopItemId, (int)ConfigAsset.Instance.CurrentPlatform, e.purchasedProduct.transactionID, e.purchasedProduct.receipt, OnBuyShopItemDone);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		LoadingPopupBehaviour.Instance.Hide(false);
		WarningPopupBehaviour.Instance.ShowError(Localization.Instance.Get(PURCHASE_ERROR));
	}

	/// <summary>
	/// The reply holds the whole balances, which replace the account's.
	/// </summary>
	void OnBuyShopItemDone(bool success, object data)
	{
		if (success)
		{
			Dictionary<string, object> purchaseData = (Dictionary<string, object>)data;
			Account.Instance.CardCredits = Convert.ToInt32(purchaseData["cardCredits"]);
			Account.Instance.EnergyDrinks = Convert.ToInt32(purchaseData["energyDrinks"]);
			Account.Instance.Credits = Convert.ToInt32(purchaseData["credits"]);
			Account.Instance.Tickets = Convert.ToInt32(purchaseData["tickets"]);
			Account.Instance.HasPackets = (bool)purchaseData["hasPackets"];
			Account.Instance.Scouts = Convert.ToInt32(purchaseData["scout"]);
			Account.Instance.Medics = Convert.ToInt32(purchaseData["medic"]);
			Account.Instance.Lawyers = Convert.ToInt32(purchaseData["lawyer"]);
			Account.Instance.FieldAssistants = Convert.ToInt32(purchaseData["fieldAssistant"]);
			Account.Instance.Achievements = Convert.ToInt32(purchaseData["achievementPoints"]);
			RewardsNotificationManager.Instance.RewardsConsecutionCheck(data);
		}
		else
		{
			ErrorHandler.Instance.ServerError(0, data as Dictionary<string, object>, null, ErrorHandler.auth_type.none);
		}
	}
}
