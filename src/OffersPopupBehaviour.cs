/*
 * Loads per-scene offer tables from cached data and, when asked, picks one offer to show in a
 * popup panel. Init turns each cached entry into a scene key with a scene-level show chance, an
 * optional priority list and a required regular list. CheckOfferPopup rolls against the current
 * scene's chance, tries the priority list and falls back to the regular list. Within a list,
 * CheckOfferLists picks one offer by cumulative chance, tests its conditions and shows it. Init
 * must run before CheckOfferPopup, because the two lookup dictionaries are created only there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OffersPopupBehaviour : MonoBehaviour
{
    /// <summary>
    /// One offer entry as parsed by Init: its weight within its list, the shop item it grants and
    /// optional conditions on the player's holdings.
    /// </summary>
    public class OfferPopupItemInfo
    {
        public bool IsVideo;
        public double ShowChance;
        public string IdShopItem;
        public Enums.ShopItem_t Type;
        public int Quantity;
        public int EnvelopeType; //If it is removed, set -1
        public string EnvelopeId;
        /// <summary>
        /// Stays null when the source entry has no "conditions" key, and CheckOfferLists then
        /// treats the offer as unconditional.
        /// </summary>
        public List<OfferConditionItem> OfferConditions;

        public OfferPopupItemInfo(bool isVideo, double showChance, Enums.ShopItem_t type, string idShopItem, int quantity, int envelopeType,
                                  string envelopeId, List<object> conditions)
        {
            IsVideo = isVideo;
            ShowChance = showChance;
            Type = type;
            IdShopItem = idShopItem;
            Quantity = quantity;
            EnvelopeType = envelopeType;
            EnvelopeId = envelopeId;

            if (conditions != null)
            {
                OfferConditions = new List<OfferConditionItem>();
                for (int i = 0; i < conditions.Count; i++)
                {
                    // Each condition must be a dictionary with "type" and "quantity", or the cast
                    // or key lookup throws and construction fails.
                    Dictionary<string, object> conditionData = (Dictionary<string, object>)conditions[i];
                    int t = Convert.ToInt32(conditionData["type"]);
                    int q = Convert.ToInt32(conditionData["quantity"]);
                    OfferConditionItem condition = new OfferConditionItem(t, q);
                    OfferConditions.Add(condition);
                }
            }
        }

        public class OfferConditionItem
        {
            public int Type;
            public int Quantity;

            public OfferConditionItem(int type, int quantity)
            {
                Type = type;
                Quantity = quantity;
            }
        }
    }

    [SerializeField] private OfferPanelBehaviour offerPanel = null;

    [SerializeField] private bool debugOffers = false;

    /// <summary>
    /// Scene name, then "priorityOffers" or "offers", then that list; the "offers" key is always
    /// written for a scene that Init completes.
    /// </summary>
    private Dictionary<string, Dictionary<string, List<OfferPopupItemInfo>>> offersByScene;
    /// <summary>
    /// Scene-level roll threshold, compared in CheckOfferPopup against a random value between 0 and
    /// 0.9.
    /// </summary>
    private Dictionary<string, double> chancesByScene;

    private static OffersPopupBehaviour mInstance = null;

    public static OffersPopupBehaviour Instance => mInstance;

    private void Awake()
    {
        // The first instance becomes the singleton and links the panel's hide event to Hide, so
        // closing the panel also deactivates this popup. Later copies destroy themselves.
        if (mInstance == null)
        {
            mInstance = this;
            offerPanel.OnHidePanel += Hide;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        Hide();
    }

    private void OnDestroy()
    {
        // For a destroyed duplicate, Hide was never added, and removing a handler that is absent
        // has no effect.
        offerPanel.OnHidePanel -= Hide;
    }

    public void Init()
    {
        Dictionary<string, object> info = CacheBehaviour.Instance.OffersPopupInfo;

        offersByScene = new Dictionary<string, Dictionary<string, List<OfferPopupItemInfo>>>();
        chancesByScene = new Dictionary<string, double>();

        var enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Each cached value must be a dictionary; a second entry with the same "scene"
            // replaces the first one's lists and chance.
            Dictionary<string, object> insideData = (Dictionary<string, object>)enumerator.Current.Value;
            string scene = (string)insideData["scene"];
            offersByScene[scene] = new Dictionary<string, List<OfferPopupItemInfo>>();

            // Direct unboxing needs a boxed double, so a whole number stored as an int would throw
            // here, unlike the Convert calls used for integers.
            double showChance = (double)insideData["showChance"];

            if (insideData.ContainsKey("priorityOffers"))
            {
                List<object> priorityOffersList = (List<object>)insideData["priorityOffers"];
                List<OfferPopupItemInfo> priorityOffersInfo = new List<OfferPopupItemInfo>();

                for (int i = 0; i < priorityOffersList.Count; i++)
                {
                    Dictionary<string, object> offerData = (Dictionary<string, object>)priorityOffersList[i];

                    double sc = (double)offerData["showChance"];

                    int t = Convert.ToInt32(offerData["type"]);
                    Enums.ShopItem_t type = (Enums.ShopItem_t)t;
                    // Every type except OFFER is flagged as a video offer.
                    bool isVideo = (type == Enums.ShopItem_t.OFFER) ? false : true;

                    string idSI = string.Empty;
                    if (offerData.ContainsKey("idShopItem"))
                    {
                        idSI = (string)offerData["idShopItem"];
                    }
                    int q = Convert.ToInt32(offerData["quantity"]);

                    // The envelope is filled in only when both envelope keys exist; otherwise the
                    // defaults are kept.
                    int envType = -1;
                    string envId = string.Empty;
                    if (offerData.ContainsKey("envelopeType") && offerData.ContainsKey("envelopeId"))
                    {
                        envType = Convert.ToInt32(offerData["envelopeType"]);
                        envId = (string)offerData["envelopeId"];
                    }

                    List<object> conditions = null;
                    if (offerData.ContainsKey("conditions"))
                    {
                        conditions = (List<object>)offerData["conditions"];
                    }

                    OfferPopupItemInfo offerInfo = new OfferPopupItemInfo(isVideo, sc, type, idSI, q, envType, envId, conditions);
                    priorityOffersInfo.Add(offerInfo);
                }

                offersByScene[scene]["priorityOffers"] = priorityOffersInfo;
            }

            // Same parsing as the priority loop above, but this list is required, so a missing
            // "offers" key throws.
            List<object> offersList = (List<object>)insideData["offers"];
            List<OfferPopupItemInfo> offersInfo = new List<OfferPopupItemInfo>();

            for (int i = 0; i < offersList.Count; i++)
            {
                Dictionary<string, object> offerData = (Dictionary<string, object>)offersList[i];

                double sc = (double)offerData["showChance"];

                int t = Convert.ToInt32(offerData["type"]);
                Enums.ShopItem_t type = (Enums.ShopItem_t)t;
                bool isVideo = (type == Enums.ShopItem_t.OFFER) ? false : true;
                
                string idSI = string.Empty;
                if (offerData.ContainsKey("idShopItem"))
                {
                    idSI = (string)offerData["idShopItem"];
                }

                int q = Convert.ToInt32(offerData["quantity"]);

                int envType = -1;
                string envId = string.Empty;
                if (offerData.ContainsKey("envelopeType") && offerData.ContainsKey("envelopeId"))
                {
                    envType = Convert.ToInt32(offerData["envelopeType"]);
                    envId = (string)offerData["envelopeId"];
                }

                List<object> conditions = null;
                if (offerData.ContainsKey("conditions"))
                {
                    conditions = (List<object>)offerData["conditions"];
                }

                OfferPopupItemInfo offerInfo = new OfferPopupItemInfo(isVideo, sc, type, idSI, q, envType, envId, conditions);
                offersInfo.Add(offerInfo);
            }

            offersByScene[scene]["offers"] = offersInfo;
            chancesByScene[scene] = showChance;
        }
    }

    public void CheckOfferPopup()
    {
        // Nothing is offered until the tutorial is finished or in scenes with no table.
        if (Account.Instance.IsTutorialFinished)
        {
            string currentScene = ScenesManagerBehaviour.Instance.GetCurrentScene();

            if (offersByScene.ContainsKey(currentScene))
            {
                // Debug mode rolls 0, so any scene chance of 0 or more passes. Otherwise a chance
                // of 0.3 passes when the roll is at most 0.3, about a third of rolls, and 0.9 or
                // more always passes.
                float chance = (debugOffers) ? 0.0f : UnityEngine.Random.Range(0.0f, 0.9f);

                if (chancesByScene[currentScene] >= chance)
                {
                    bool offerActivated = false;
                    if (offersByScene[currentScene].ContainsKey("priorityOffers"))
                    {
                        List<OfferPopupItemInfo> offers = offersByScene[currentScene]["priorityOffers"];
                        offerActivated = CheckOfferLists(offers);
                    }

                    // The regular list is tried when there is no priority list, or when the
                    // priority pick failed its conditions or its weights did not reach the roll.
                    if (!offerActivated)
                    {
                        List<OfferPopupItemInfo> offers = offersByScene[currentScene]["offers"];
                        CheckOfferLists(offers);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns off both this object and the panel; Start calls it so the popup begins hidden.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        HideOfferPanel();
    }

    public void HideOfferPanel()
    {
        offerPanel.gameObject.SetActive(false);
    }

    private bool CheckOfferLists(List<OfferPopupItemInfo> offerList)
    {
        bool offerActivated = false;
        int ofIndex = 0;
        bool ofFound = false;
        double chanceSoFar = 0d;
        OfferPopupItemInfo offerToShow = null;
        // A fresh roll, independent of the scene-level roll in CheckOfferPopup.
        float chance = UnityEngine.Random.Range(0.0f, 0.9f);

        // The walk stops at the first offer whose running total reaches the roll. With chances
        // 0.2, 0.3, 0.5 and a roll of 0.45, the totals are 0.2 and then 0.5, so the second offer
        // is picked.
        while (ofIndex < offerList.Count && !ofFound)
        {
            offerToShow = offerList[ofIndex];
            chanceSoFar += offerToShow.ShowChance;

            ofFound = chanceSoFar >= chance;
            ofIndex++;
        }

        // If all weights sum below the roll, offerToShow holds the last offer but ofFound is
        // false, so nothing is shown. An empty list leaves offerToShow null.
        if (ofFound && offerToShow != null)
        {
            bool passCondition = true;
            if (offerToShow.OfferConditions != null)
            {
                // Every condition must pass, and the loop stops at the first failure. A failing
                // offer is not swapped for another one in the same list.
                for (int i = 0; passCondition && i < offerToShow.OfferConditions.Count; i++)
                {
                    OfferPopupItemInfo.OfferConditionItem condition = offerToShow.OfferConditions[i];
                    passCondition = CheckCondition(condition);
                }
            }

            if (passCondition)
            {
                ShowOffer(offerToShow);
                offerActivated = true;
            }
        }

        return offerActivated;
    }

    private void ShowOffer(OfferPopupItemInfo offer)
    {
        // The popup object is activated before the panel is asked to display the offer.
        gameObject.SetActive(true);
        offerPanel.Show(offer);
    }

    private bool CheckCondition(OfferPopupItemInfo.OfferConditionItem condition)
    {
        bool ok = false;

        int t = condition.Type;
        int q = condition.Quantity;

        Enums.ShopItem_t type = (Enums.ShopItem_t)t;

        int playerValue  = 0;
        // Types not listed leave playerValue at 0, so such a condition passes whenever its
        // quantity is 0 or more.
        switch (type)
        {
            case Enums.ShopItem_t.CREDIT: playerValue = Account.Instance.Credits; break;
            case Enums.ShopItem_t.TICKET: playerValue = Account.Instance.Tickets; break;
            case Enums.ShopItem_t.ENERGY_DRINK: playerValue = Account.Instance.EnergyDrinks; break;
            case Enums.ShopItem_t.FIELD_ASSISTANT: playerValue = Account.Instance.FieldAssistants; break;
            case Enums.ShopItem_t.LAWYER: playerValue = Account.Instance.Lawyers; break;
            case Enums.ShopItem_t.MEDIC: playerValue = Account.Instance.Medics; break;
            case Enums.ShopItem_t.SCOUT: playerValue = Account.Instance.Scouts; break;
        }

        // The condition passes when the player holds no more than the quantity. With a limit of
        // 100 credits, 80 passes and 150 fails, so these offers target players who are low on the
        // item.
        ok = playerValue <= q;

        return ok;
    }
}
