/*
 * Builds one shop entry from a ShopItem: the static factory instantiates the shop item prefab
 * under a parent, and Init fills its name, price, currency badge, icon and amount. GetPaymentType
 * and GetPrice apply the same type rules, so the shown number and the badge agree: advanced and
 * premium envelopes and CREDIT packs cost card credits, offers and card-credit packs show a store
 * price string, and other types cost credits. The info button is shown only for the four helper
 * types, and the buttons open the confirmation or helper info popup for the stored item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemBehaviour : MonoBehaviour
{
    [SerializeField] Text itemName;
    [SerializeField] Text price;
    [SerializeField] Text amountText;
    [SerializeField] Image itemSprite;
    [SerializeField] GameObject creditsGO;
    [SerializeField] GameObject cardCreditsGO;
    [SerializeField] GameObject infoBtn;


    public static ShopItemBehaviour InstantiateNew(ShopItem item, Transform parent)
    {
        ShopItemBehaviour itemBehaviour = null;
        GameObject newObject = Instantiate(Resources.Load("ShopItem")) as GameObject;
        if (newObject != null)
        {
            newObject.transform.SetParent(parent);
            newObject.transform.localPosition = Vector3.zero;
            newObject.transform.localScale = Vector3.one;
            itemBehaviour = newObject.GetComponent<ShopItemBehaviour>();
            itemBehaviour.Init(item);
        }
        return itemBehaviour;
    }

    public ShopItem ShopItem { get; private set; }

    public void ShowConfirmationPopup()
    {
        AudioManager.Instance.PlayButton2Sound();
        ConfirmationPopupBehaviour.Instance.Show(ShopItem);
    }

    public void ShowHelperInfoPopup()
    {
        HelperInfoPopupBehaviour.Instance.Show(ShopItem);
    }

    void Init(ShopItem item)
    {
        ShopItem = item;
        string name = item.Name;
        if (item.Type == Enums.ShopItem_t.ENVELOPE)
        {
            // Envelopes are labelled by their envelope type name, which the Name setter then
            // passes through localization and uppercases.
            name = item.EnvelopeType.ToString();
        }
        Name = name;
        Enums.payment_t payment = GetPaymentType(item);
        string price = GetPrice(item);
        SetPrice(price, payment);
        Icon = item.Icon;
        Amount = item.Amount;
        if(item.Type == Enums.ShopItem_t.SCOUT || item.Type == Enums.ShopItem_t.MEDIC || item.Type == Enums.ShopItem_t.LAWYER || item.Type == Enums.ShopItem_t.FIELD_ASSISTANT){
           infoBtn.SetActive (true);
        }else{
           infoBtn.SetActive(false);
        }
    }

    string Name
    {
        set
        {
            itemName.text = Localization.Instance.Get(value, Localization.StringModifier.TO_UPPER);
        }
    }

    void SetPrice(string value, Enums.payment_t payment)
    {
        price.text = value;
        // Both badges are set on every call, so at most one is visible; for MONEY neither is shown
        // and the price string stands alone.
        creditsGO.SetActive(payment == Enums.payment_t.CREDITS);
        cardCreditsGO.SetActive(payment == Enums.payment_t.CARD_CREDITS);
    }

    /// <summary>
    /// Shows an amount of 5 as "x5".
    /// </summary>
    int Amount { set { amountText.text = "x" + value; } }

    string Icon
    {
        set
        {
            Texture2D texture = AssetManagerGD.Instance.GetAssetFromBundle(AssetManagerGD.Instance.shopItemsBundle, value) as Texture2D;
            if (texture != null)
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                this.itemSprite.sprite = sprite;
            }
        }
    }


    /// <summary>
    /// Any type not named in the switch, such as tickets or helpers, keeps the CREDITS default;
    /// this switch must stay in step with GetPrice.
    /// </summary>
    Enums.payment_t GetPaymentType(ShopItem item)
    {
        Enums.payment_t paymentType = Enums.payment_t.CREDITS;
        switch (item.Type)
        {
            case Enums.ShopItem_t.ENVELOPE:
                // If we are purchasing a premium envelope
                if (item.EnvelopeType == Packet.Packet_t.ADVANCED ||
                    item.EnvelopeType == Packet.Packet_t.PREMIUM)
                {
                    paymentType = Enums.payment_t.CARD_CREDITS;
                }
                break;
            case Enums.ShopItem_t.CREDIT:
                paymentType = Enums.payment_t.CARD_CREDITS;
                break;
            case Enums.ShopItem_t.OFFER:
            case Enums.ShopItem_t.CARD_CREDITS:
                paymentType = Enums.payment_t.MONEY;
                break;
        }
        return paymentType;
    }

    string GetPrice(ShopItem item)
    {
        // Starts from the credit cost; for example, a CREDIT item with CardCredits 50 returns
        // "50", and GetPaymentType marks it CARD_CREDITS, so the card-credit badge appears beside
        // 50.
        string price = item.Credits.ToString();
        switch (item.Type)
        {
            case Enums.ShopItem_t.ENVELOPE:
                // If we are purchasing a premium envelope
                if (item.EnvelopeType == Packet.Packet_t.ADVANCED ||
                    item.EnvelopeType == Packet.Packet_t.PREMIUM)
                {
                    price = item.CardCredits.ToString();
                }
                break;
            case Enums.ShopItem_t.CREDIT:
                price = item.CardCredits.ToString();
                break;
            case Enums.ShopItem_t.OFFER:
            case Enums.ShopItem_t.CARD_CREDITS:
                price = item.Price;
                break;
        }
        return price;
    }
}
