/*
 * Runs the shop screen. On Start it copies the account's current balances into eight counters and
 * subscribes to the account change events so those counters stay current. It then turns the
 * StoreManager's raw item data into ShopItem and OfferItem objects, handing them to four shop
 * groups and the offers panel. Navigation switches between the category buttons with offers and a
 * single expanded group with a back button. The subscriptions made in Start are removed in
 * OnDestroy, and each handler first checks whether this component has been destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopSceneBehaviour : MonoBehaviour
{
  [SerializeField] Text credits;
  [SerializeField] Text cardCredits;
  [SerializeField] Text tickets;
  [SerializeField] Text energyDrinks;
  [SerializeField] Text scouts;
  [SerializeField] Text medics;
  [SerializeField] Text lawyers;
  [SerializeField] Text fieldAssistants;
  [SerializeField] OffersCompBehaviour offersBehaviour;
  [SerializeField] GameObject buttonsLayout;
  [SerializeField] GameObject offersComponent;
  [SerializeField] GameObject backButton;
  [SerializeField] ShopGroupBehaviour creditsShopGroup;
  [SerializeField] ShopGroupBehaviour resourcesShopGroup;
  [SerializeField] ShopGroupBehaviour envelopesShopGroup;
  [SerializeField] ShopGroupBehaviour helpersShopGroup;

  void Awake()
  {
    // The back button starts hidden because the screen opens on the category buttons;
    // HideGroupsOptions shows it and ShowGroupsOptions hides it again.
    backButton.SetActive(false);
  }

  void Start()
  {
    // Initial values are pushed directly; the handlers subscribed below update the texts only when
    // an event is raised.
    CardCredits = Account.Instance.CardCredits;
    Credits = Account.Instance.Credits;
    Tickets = Account.Instance.Tickets;
    EnergyDrinks = Account.Instance.EnergyDrinks;
    Scouts = Account.Instance.Scouts;
    Medics = Account.Instance.Medics;
    Lawyers = Account.Instance.Lawyers;
    FieldAssistants = Account.Instance.FieldAssistants;
    Account.Instance.CardCreditsChange += OnCardCreditsChange;
    Account.Instance.CreditsChange += OnCreditsChange;
    Account.Instance.TicketsChange += OnTicketsChange;
    Account.Instance.EnergyDrinksChange += OnEnergyDrinksChange;
    Account.Instance.ScoutChange += OnScoutChange;
    Account.Instance.MedicChange += OnMedicChange;
    Account.Instance.LawyerChange += OnLawyerChange;
    Account.Instance.FieldAssistantChange += OnFieldAssistantChange;
    // Offers and shop items are built before the loading popup is hidden, but the offers
    // themselves are added by a coroutine that may still be running after Start returns.
    ProcessOfferItems();
    ProcessShopItems();
    LoadingPopupBehaviour.Instance.Hide(false);
    OffersPopupBehaviour.Instance.CheckOfferPopup();
  }

  void OnDestroy()
  {
    // Must mirror the subscriptions in Start; a handler left attached keeps a reference to this
    // component inside the account's event.
    Account.Instance.CardCreditsChange -= OnCardCreditsChange;
    Account.Instance.CreditsChange -= OnCreditsChange;
    Account.Instance.TicketsChange -= OnTicketsChange;
    Account.Instance.EnergyDrinksChange -= OnEnergyDrinksChange;
    Account.Instance.ScoutChange -= OnScoutChange;
    Account.Instance.MedicChange -= OnMedicChange;
    Account.Instance.LawyerChange -= OnLawyerChange;
    Account.Instance.FieldAssistantChange -= OnFieldAssistantChange;
  }

  /// <summary>
  /// All eight counters follow the same rule: the number is shown in red when it is zero or
  /// negative and in white otherwise, so 0 credits shows a red "0".
  /// </summary>
  public int CardCredits
  {
    set
    {
      cardCredits.text = value.ToString();
      if (value <= 0)
      {
        cardCredits.color = Color.red;
      }
      else
      {
        cardCredits.color = Color.white;
      }
    }
  }

  public int Credits
  {
    set
    {
      credits.text = value.ToString();
      if (value <= 0)
      {
        credits.color = Color.red;
      }
      else
      {
        credits.color = Color.white;
      }
    }
  }

  public int Tickets
  {
    set
    {
      tickets.text = value.ToString();
      if (value <= 0)
      {
        tickets.color = Color.red;
      }
      else
      {
        tickets.color = Color.white;
      }
    }
  }

  public int EnergyDrinks
  {
    set
    {
      energyDrinks.text = value.ToString();
      if (value <= 0)
      {
        energyDrinks.color = Color.red;
      }
      else
      {
        energyDrinks.color = Color.white;
      }
    }
  }

  public int Scouts
  {
    set
    {
      scouts.text = value.ToString();

      if (value <= 0)
      {
        scouts.color = Color.red;
      }
      else
      {
        scouts.color = Color.white;
      }
    }
  }

  public int Medics
  {
    set
    {
      medics.text = value.ToString();
      if (value <= 0)
      {
        medics.color = Color.red;
      }
      else
      {
        medics.color = Color.white;
      }
    }
  }

  public int Lawyers
  {
    set
    {
      lawyers.text = value.ToString();
      if (value <= 0)
      {
        lawyers.color = Color.red;
      }
      else
      {
        lawyers.color = Color.white;
      }
    }
  }

  public int FieldAssistants
  {
    set
    {
      fieldAssistants.text = value.ToString();
      if (value <= 0)
      {
        fieldAssistants.color = Color.red;
      }
      else
      {
        fieldAssistants.color = Color.white;
      }
    }
  }

  /// <summary>
  /// Every Buy method hides all four groups and the category buttons before showing its own group.
  /// </summary>
  public void BuyCredits()
  {
    HideGroups();
    HideGroupsOptions();
    creditsShopGroup.Show();
  }

  public void BuyResources()
  {
    HideGroups();
    HideGroupsOptions();
    resourcesShopGroup.Show();
  }

  public void BuyEnvelopes()
  {
    HideGroups();
    HideGroupsOptions();
    envelopesShopGroup.Show();
  }

  public void BuyHelpers()
  {
    HideGroups();
    HideGroupsOptions();
    helpersShopGroup.Show();
  }

  /// <summary>
  /// Returns to the category view; HideGroups runs first so no expanded group stays over the
  /// buttons.
  /// </summary>
  public void GoBack()
  {
    HideGroups();
    ShowGroupsOptions();
  }

  void ProcessShopItems()
  {
    // Each category value is cast straight to a list; a null value is tolerated because
    // ProcessShopGroupItems skips it.
    List<object> credits = (List<object>)StoreManager.Instance.ShopItems["credits"];
    ProcessShopGroupItems(credits, Enums.ShopGroup_t.CREDITS);

    List<object> resources = (List<object>)StoreManager.Instance.ShopItems["resources"];
    ProcessShopGroupItems(resources, Enums.ShopGroup_t.RESOURCES);

    List<object> envelopes = (List<object>)StoreManager.Instance.ShopItems["envelopes"];
    ProcessShopGroupItems(envelopes, Enums.ShopGroup_t.ENVELOPES);

    List<object> helpers = (List<object>)StoreManager.Instance.ShopItems["helpers"];
    ProcessShopGroupItems(helpers, Enums.ShopGroup_t.HELPERS);
  }

  void ProcessShopGroupItems(List<object> data, Enums.ShopGroup_t groupType)
  {
    if (data != null)
    {
      for (int i = 0; i < data.Count; i++)
      {
        // Each entry is read as a string-keyed dictionary. The keys here are read for every item,
        // while typeEnvelope, idAndroid, credits and cardCredits are read only for the types that
        // use them.
        Dictionary<string, object> item = data[i] as Dictionary<string, object>;
        string id = item["idShopItem"] as string;
        string name = item["name"] as string;
        // Numeric fields go through Convert.ToInt32, so any boxed numeric type in the data is
        // accepted.
        int amount = System.Convert.ToInt32(item["quantity"]);
        string icon = item["icon"] as string;
        Enums.ShopItem_t type = (Enums.ShopItem_t)System.Convert.ToInt32(item["type"]);
        string description = item["description"] as string;
        string price = string.Empty;
        int credits = 0;
        int cardCredits = 0;
        string idAndroid = string.Empty;
        Packet.Packet_t envelopeType = Packet.Packet_t.BASIC;
        if (type == Enums.ShopItem_t.ENVELOPE)
        {
          envelopeType = (Packet.Packet_t)System.Convert.ToInt32(item["typeEnvelope"]);
        }

        // Card-credit packs are paid in MONEY (see ShopItemBehaviour), so their price is the
        // localized store string looked up by the shop item id, which must exist in Products.
        if (type == Enums.ShopItem_t.CARD_CREDITS)
        {
          idAndroid = item["idAndroid"] as string;
          Debug.Log("ID: " + id);
          price = StoreManager.Instance.Products[id].metadata.localizedPriceString;
        }
        else if (type == Enums.ShopItem_t.LAWYER ||
            type == Enums.ShopItem_t.MEDIC ||
            type == Enums.ShopItem_t.SCOUT ||
            type == Enums.ShopItem_t.FIELD_ASSISTANT ||
            type == Enums.ShopItem_t.TICKET ||
            type == Enums.ShopItem_t.ENERGY_DRINK ||
            (type == Enums.ShopItem_t.ENVELOPE && envelopeType == Packet.Packet_t.BASIC) ||
            (type == Enums.ShopItem_t.ENVELOPE && envelopeType == Packet.Packet_t.EQUIPMENTS))
        {
          // Helpers, tickets, energy drinks and basic or equipment envelopes cost credits; every
          // other type, including advanced and premium envelopes and CREDIT packs, reads
          // cardCredits. This matches the split in ShopItemBehaviour.GetPrice.
          credits = System.Convert.ToInt32(item["credits"]);
        }
        else
        {
          cardCredits = System.Convert.ToInt32(item["cardCredits"]);
        }

        ShopItem shopItem = new ShopItem(id, idAndroid, name, description, amount, price, credits, cardCredits, icon, envelopeType, type);
        if (shopItem != null)
        {
          // Routes the item to the group whose key it came from; a group type not listed here
          // drops the item.
          switch (groupType)
          {
            case Enums.ShopGroup_t.CREDITS:
              creditsShopGroup.AddShopItem(shopItem);
              break;
            case Enums.ShopGroup_t.RESOURCES:
              resourcesShopGroup.AddShopItem(shopItem);
              break;
            case Enums.ShopGroup_t.ENVELOPES:
              envelopesShopGroup.AddShopItem(shopItem);
              break;
            case Enums.ShopGroup_t.HELPERS:
              helpersShopGroup.AddShopItem(shopItem);
              break;
          }
        }
      }
    }
  }

  void ProcessOfferItems()
  {
    List<object> data = (List<object>)StoreManager.Instance.ShopItems["offers"];
    if (data != null)
    {
      List<OfferItem> list = new List<OfferItem>();
      for (int i = 0; i < data.Count; i++)
      {
        Dictionary<string, object> item = data[i] as Dictionary<string, object>;
        // availableUntil holds milliseconds and is converted to a DateTime; offers whose end has
        // already passed are skipped, and an end equal to now is still kept.
        DateTime availableUntil = DateUtil.DateFromMiliseconds(System.Convert.ToDouble(item["availableUntil"]));
        if (DateTime.Compare(availableUntil, DateTime.Now) >= 0)
        {
          string idAndroid = item["idAndroid"] as string;
          string id = item["idShopItem"] as string;
          string name = item["name"] as string;
          string description = item["description"] as string;
          List<object> itemOffers = item["items"] as List<object>;
          string price = string.Empty;
          Debug.Log("ID: " + id);
          // The price comes from the store product with the same id, so every live offer needs a
          // matching entry in Products.
          price = StoreManager.Instance.Products[id].metadata.localizedPriceString;
          string icon = item["icon"] as string;
          // The last argument is the remaining time in seconds; an offer ending 90,000 seconds
          // from now starts its countdown in OfferItemBehaviour at 01 days, 01 hours and 00
          // minutes.
          OfferItem offerItem = new OfferItem(id, idAndroid, name, description, itemOffers, price, icon, Enums.ShopItem_t.OFFER, (availableUntil - DateTime.Now).TotalSeconds);
          if (offerItem != null)
          {
            list.Add(offerItem);
          }
        }
      }
      // Finalmente mostramos la lista de ofertas recibidas
      StartCoroutine(offersBehaviour.AddOffers(list));
    }
  }

  void ShowGroupsOptions()
  {
    buttonsLayout.SetActive(true);
    offersComponent.SetActive(true);
    backButton.SetActive(false);
  }

  void HideGroupsOptions()
  {
    buttonsLayout.SetActive(false);
    offersComponent.SetActive(false);
    backButton.SetActive(true);
  }

  void HideGroups()
  {
    creditsShopGroup.Hide();
    resourcesShopGroup.Hide();
    envelopesShopGroup.Hide();
    helpersShopGroup.Hide();
  }

  /// <summary>
  /// Unity's overloaded null check is true for a destroyed component, so an event that arrives
  /// after destruction leaves the texts alone; the other seven handlers use the same guard.
  /// </summary>
  void OnCardCreditsChange(int credits)
  {
    if (this != null)
    {
      this.CardCredits = credits;
    }
  }

  void OnCreditsChange(int credits)
  {
    if (this != null)
    {
      this.Credits = credits;
    }
  }

  void OnTicketsChange(int tickets)
  {
    if (this != null)
    {
      this.Tickets = tickets;
    }
  }

  void OnEnergyDrinksChange(int energyDrinks)
  {
    if (this != null)
    {
      this.EnergyDrinks = energyDrinks;
    }
  }

  void OnScoutChange(int scouts)
  {
    if (this != null)
    {
      this.Scouts = scouts;
    }
  }

  void OnMedicChange(int medics)
  {
    if (this != null)
    {
      this.Medics = medics;
    }
  }

  void OnLawyerChange(int lawyers)
  {
    if (this != null)
    {
      this.Lawyers = lawyers;
    }
  }

  void OnFieldAssistantChange(int fieldAssistants)
  {
    if (this != null)
    {
      this.FieldAssistants = fieldAssistants;
    }
  }
}
