/*
 * A single popup instance shows a shop item's title, icon, price and contents, then starts the
 * purchase that matches the item's type. Show clears every content row and then calls Init, which
 * stores the item and fills the view. Buy later reads that same stored item, so Show must run
 * first. Items paid with money (card credit packs and offers) go through a pre-purchase request
 * and then the store. Other items are bought directly with credits or card credits after a balance
 * check, and the server reply overwrites the account balances. GetPaymentType and GetPrice use the
 * same type split as Buy.
 */
using UnityEngine;
using System.Collections.Generic;

/*
	===========================================================================
	CLASE ConfirmationPopupBehaviour
	===========================================================================
	Contiene las referencias al popup de confirmación general y se encarga
	de gestinar los eventos y datos relacionados con este
*/
public class ConfirmationPopupBehaviour : MonoBehaviour
{
    #region INSPECTOR VARIABLES
    [SerializeField] private UnityEngine.UI.Text title;
    [SerializeField] private UnityEngine.UI.Image icon;
    [SerializeField] private UnityEngine.UI.Text price;
    /// <summary>
    /// Content rows that DeactivateItems turns off before each Show.
    /// </summary>
    [SerializeField] private GameObject[] items;
    /// <summary>
    /// Amount labels. ActivateItems and ActivateEnvelopeItem write the amount into a label and
    /// enable the label's parent object.
    /// </summary>
    [SerializeField] private UnityEngine.UI.Text envelopeBasicAmount;
    [SerializeField] private UnityEngine.UI.Text envelopeAdvancedAmount;
    [SerializeField] private UnityEngine.UI.Text envelopePremiumAmount;
    [SerializeField] private UnityEngine.UI.Text envelopeEquipmentAmount;
    [SerializeField] private UnityEngine.UI.Text cardCreditsAmount;
    [SerializeField] private UnityEngine.UI.Text creditsAmount;
    [SerializeField] private UnityEngine.UI.Text ticketsAmount;
    [SerializeField] private UnityEngine.UI.Text energyDrinksAmount;
    [SerializeField] private UnityEngine.UI.Text scoutAmount;
    [SerializeField] private UnityEngine.UI.Text medicAmount;
    [SerializeField] private UnityEngine.UI.Text lawyerAmount;
    [SerializeField] private UnityEngine.UI.Text fieldAssistantAmount;
    /// <summary>
    /// Currency icons. SetPrice shows at most one of them and neither when the price is in money.
    /// </summary>
    [SerializeField] private GameObject creditsGO;
    [SerializeField] private GameObject cardCreditsGO;
    [SerializeField] private ShopSceneBehaviour shopScene;
	#endregion

	#region PRIVATE ATTRIBUTES
	/// <summary>
	/// Holds the first instance to wake. Any later copy destroys its own game object in Awake.
	/// </summary>
	private static ConfirmationPopupBehaviour mInstance;
	private ShopItem mShopItem;
	#endregion

	#region UNITY CALLBACKS
	// Use this for initialization
	void Awake () 
	{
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

	#endregion

	#region PROPERTIES

	public static ConfirmationPopupBehaviour Instance
	{
		get{return mInstance;}
	}
    #region SEND
    private string Title
    {
        // The value is a localization key; the translated text is shown uppercased.
        set { title.text = Localization.Instance.Get(value, Localization.StringModifier.TO_UPPER); }
    }

    private string Icon
    {
        set
        {
            // Offers take their icon from a separate bundle. This reads mShopItem, so the item
            // must be stored before Icon is assigned, as Init does.
            string bundle = (mShopItem.Type == Enums.ShopItem_t.OFFER) ? AssetManagerGD.Instance.offerItemsBundle : AssetManagerGD.Instance.shopItemsBundle;
            Texture2D item = AssetManagerGD.Instance.GetAssetFromBundle(bundle, value) as Texture2D;
            // If the asset is not found, the previous sprite stays in place.
            if (item != null)
                icon.sprite = Sprite.Create(item, new Rect(0, 0, item.width, item.height), Vector2.zero);
        }
    }

    private void SetPrice(string value, Enums.payment_t payment)
    {
        price.text = value;
        // With MONEY, both icons are hidden and only the price text is shown.
        creditsGO.SetActive(payment == Enums.payment_t.CREDITS);
        cardCreditsGO.SetActive(payment == Enums.payment_t.CARD_CREDITS);
    }
    #endregion
	#endregion

	#region PUBLIC METHODS
	/*
	================
	Show
	================
	Muestra el popup de confirmación
	*/
	public void Show(ShopItem shopItem)
    {
        // Clearing first keeps rows from a previously shown item from staying visible.
        DeactivateItems();
        Init(shopItem);
		gameObject.SetActive(true);
    }

	/*
	================
	Hide
	================
	Oculta el popup de confirmación
	*/
	public void Hide()
	{
		gameObject.SetActive(false);
	}

    public void Buy()
    {
        // Money purchases: the item id is stored in StoreManager, then a pre-purchase id is
        // requested. The real store purchase starts in PreBuyShopItemDone.
        if (mShopItem.Type == Enums.ShopItem_t.CARD_CREDITS || mShopItem.Type == Enums.ShopItem_t.OFFER)
        {
            StoreManager.Instance.ShopItemId = mShopItem.Id;
            BackendRequests.PreBuyShopItem(mShopItem.Id, PreBuyShopItemDone);
        }
        else if (mShopItem.Type == Enums.ShopItem_t.CREDIT || (mShopItem.Type == Enums.ShopItem_t.ENVELOPE
            && (mShopItem.EnvelopeType == Packet.Packet_t.ADVANCED || mShopItem.EnvelopeType == Packet.Packet_t.PREMIUM)))
        {
            // Card-credit items are checked against the card credit balance. Everything else falls
            // to the credits balance in the last branch.
            if (Account.Instance.CardCredits >= mShopItem.CardCredits)
                BackendRequests.BuyItem(mShopItem.Id, OnBuyItemDone);
            else
            {

                // When funds are short, no request is sent. The warning's callback opens the
                // shop's credit purchase flow.
                PredefinedWarningPopups.Instance.NotEnoughCardCredits(() =>
                {
                    shopScene.BuyCredits();
                });
            }
        }
        else
        {
            if (Account.Instance.Credits >= mShopItem.Credits)
                BackendRequests.BuyItem(mShopItem.Id, OnBuyItemDone);
            else
            {

                PredefinedWarningPopups.Instance.NotEnoughCredits(() =>
                {
                    shopScene.BuyCredits();
                });
            }
        }

        // The popup closes in every branch. mShopItem stays set, so PreBuyShopItemDone can still
        // read its id.
        Hide();
    }
	#endregion

	#region PRIVATE METHODS

    private void Init(ShopItem shopItem)
    {
        mShopItem = shopItem;
        // Title is set before Icon, and Icon relies on mShopItem, which was assigned just above.
        Title = mShopItem.Name;
        Icon = mShopItem.Icon;
        Enums.payment_t payment = GetPaymentType(mShopItem);
        string priceStr = GetPrice(mShopItem);
        SetPrice(priceStr, payment);
        ActivateItems(mShopItem.Type, mShopItem.Amount, mShopItem.EnvelopeType);
    }

    #region LISTEN
    private void DeactivateItems()
    {
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].SetActive(false);
        }
    }

    /// <summary>
    /// Maps a type to its amount label. Envelopes and offers are handled by their own methods and
    /// leave text null, so the shared block at the end is skipped for them.
    /// </summary>
    private void ActivateItems(Enums.ShopItem_t type, int amount, Packet.Packet_t envelopeType)
    {
        UnityEngine.UI.Text text = null;

        switch (type)
        {
            case Enums.ShopItem_t.ENVELOPE:
                ActivateEnvelopeItem(envelopeType, amount);
                break;
            case Enums.ShopItem_t.CREDIT:
                text = creditsAmount;
                break;
            case Enums.ShopItem_t.ENERGY_DRINK:
                text = energyDrinksAmount;
                break;
            case Enums.ShopItem_t.TICKET:
                text = ticketsAmount;
                break;
            case Enums.ShopItem_t.OFFER:
                // If mShopItem is not an OfferItem, the cast yields null and ActivateOfferItems
                // does nothing.
                ActivateOfferItems(mShopItem as OfferItem);
                break;
            case Enums.ShopItem_t.SCOUT:
                text = scoutAmount;
                break;
            case Enums.ShopItem_t.MEDIC:
                text = medicAmount;
                break;
            case Enums.ShopItem_t.LAWYER:
                text = lawyerAmount;
                break;
            case Enums.ShopItem_t.FIELD_ASSISTANT:
                text = fieldAssistantAmount;
                break;
            case Enums.ShopItem_t.CARD_CREDITS:
                text = cardCreditsAmount;
                break;
        }

        // Types not listed in the switch show no row.
        if (text != null)
        {
            text.text = amount.ToString();
            text.transform.parent.gameObject.SetActive(true);
        }
    }

    private void ActivateEnvelopeItem(Packet.Packet_t envelopeType, int amount)
    {
        UnityEngine.UI.Text text = null;

        switch (envelopeType)
        {
            case Packet.Packet_t.BASIC:
                text = envelopeBasicAmount;
                break;
            case Packet.Packet_t.ADVANCED:
                text = envelopeAdvancedAmount;
                break;
            case Packet.Packet_t.PREMIUM:
                text = envelopePremiumAmount;
                break;
            case Packet.Packet_t.EQUIPMENTS:
                text = envelopeEquipmentAmount;
                break;

        }

        text.text = amount.ToString();
        text.transform.parent.gameObject.SetActive(true);
    }

    private void ActivateOfferItems(OfferItem offer)
    {
        if (offer != null)
        {
            // Each entry is a dictionary with a quantity, a type and an optional envelope type,
            // and is routed back through ActivateItems. For example, an offer with 2 tickets and 1
            // premium envelope shows the ticket row with "2" and the premium envelope row with
            // "1".
            for (int i = 0; i < offer.Items.Count; ++i)
            {
                Dictionary<string, object> item_i = offer.Items[i] as Dictionary<string, object>;

                int amount = System.Convert.ToInt32(item_i["quantity"]);
                Enums.ShopItem_t type = (Enums.ShopItem_t)System.Convert.ToInt32(item_i["type"]);

                // Defaults to BASIC when the entry has no envelope type. The value only matters
                // when the type is ENVELOPE.
                Packet.Packet_t envelopeType = Packet.Packet_t.BASIC;
                if (item_i.ContainsKey("typeEnvelope"))
                    envelopeType = (Packet.Packet_t)System.Convert.ToInt32(item_i["typeEnvelope"]);

                ActivateItems(type, amount, envelopeType);
            }
        }
    }
    #endregion

    #region HANDLERS
    /// <summary>
    /// On success, each account counter is replaced with the total sent by the server, not
    /// incremented.
    /// </summary>
    private void OnBuyItemDone(bool success, object data)
    {
        if (success)
        {
            Dictionary<string, object> dataDictionary = (Dictionary<string, object>)data;

            int cardCredits = System.Convert.ToInt32(dataDictionary["cardCredits"]);
            int energyDrinks = System.Convert.ToInt32(dataDictionary["energyDrinks"]);
            int credits = System.Convert.ToInt32(dataDictionary["credits"]);
            int tickets = System.Convert.ToInt32(dataDictionary["tickets"]);
            bool hasPackets = (bool)dataDictionary["hasPackets"];
            int scout = System.Convert.ToInt32(dataDictionary["scout"]);
            int medic = System.Convert.ToInt32(dataDictionary["medic"]);
            int lawyer = System.Convert.ToInt32(dataDictionary["lawyer"]);
            int fieldAssistant = System.Convert.ToInt32(dataDictionary["fieldAssistant"]);
            int achievements = System.Convert.ToInt32(dataDictionary["achievementPoints"]);

            Account.Instance.CardCredits = cardCredits;
            Account.Instance.EnergyDrinks = energyDrinks;
            Account.Instance.Credits = credits;
            Account.Instance.Tickets = tickets;
            Account.Instance.HasPackets = hasPackets;
            Account.Instance.Scouts = scout;
            Account.Instance.Medics = medic;
            Account.Instance.Lawyers = lawyer;
            Account.Instance.FieldAssistants = fieldAssistant;
            Account.Instance.Achievements = achievements;

            // The whole raw response is handed on for the reward check.
            RewardsNotificationManager.Instance.RewardsConsecutionCheck(data);
        }
        else
        {
            Dictionary<string, object> error = data as Dictionary<string, object>;
            ErrorHandler.Instance.ServerError(0, error, null, ErrorHandler.auth_type.none);
        }
    }

    private void PreBuyShopItemDone(bool success, object data)
    {
        if (success)
        {
            Dictionary<string, object> dataDictionary = (Dictionary<string, object>)data;
            // The pre-purchase id is stored before BuyStoreProduct starts the store purchase.
            string preBuyId = (string)dataDictionary["idPrePurchase"];
            StoreManager.Instance.PreBuyId = preBuyId;

            // The loading popup is shown here and is not hidden in this method.
            LoadingPopupBehaviour.Instance.Show();

            StoreManager.Instance.BuyStoreProduct(mShopItem.Id);
        }
        else
        {
            Dictionary<string, object> error = data as Dictionary<string, object>;
            ErrorHandler.Instance.ServerError(0, error, null, ErrorHandler.auth_type.none);
        }
    }
    #endregion

    #region AUX METHODS
    /// <summary>
    /// Types not listed default to CREDITS. For example, a BASIC envelope pays in CREDITS and a
    /// PREMIUM envelope pays in CARD_CREDITS.
    /// </summary>
    private Enums.payment_t GetPaymentType(ShopItem item)
    {
        Enums.payment_t payment = Enums.payment_t.CREDITS;
        switch (item.Type)
        {
            case Enums.ShopItem_t.ENVELOPE:
                if (item.EnvelopeType == Packet.Packet_t.ADVANCED || item.EnvelopeType == Packet.Packet_t.PREMIUM)
                    payment = Enums.payment_t.CARD_CREDITS;
                break;
            case Enums.ShopItem_t.CREDIT:
                payment = Enums.payment_t.CARD_CREDITS;
                break;
            case Enums.ShopItem_t.OFFER:
            case Enums.ShopItem_t.CARD_CREDITS:
                payment = Enums.payment_t.MONEY;
                break;
        }
        return payment;
    }

    private string GetPrice(ShopItem item)
    {
        // Defaults to the credits cost. For example, a CREDIT item with CardCredits 50 shows "50".
        string price = item.Credits.ToString();
        switch (item.Type)
        {
            case Enums.ShopItem_t.ENVELOPE:
                if (item.EnvelopeType == Packet.Packet_t.ADVANCED || item.EnvelopeType == Packet.Packet_t.PREMIUM)
                    price = item.CardCredits.ToString();
                break;
            case Enums.ShopItem_t.CREDIT:
                price = item.CardCredits.ToString();
                break;
            case Enums.ShopItem_t.OFFER:
            case Enums.ShopItem_t.CARD_CREDITS:
                // Money prices are shown as the item's Price string, unchanged.
                price = item.Price;
                break;
        }
        return price;
    }
    #endregion
    #endregion
}
