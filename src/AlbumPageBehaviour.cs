/*
 * Shows the player's card album as pages of card slots, with one tab per filter. SetScreen is the
 * entry point. It fetches the player's deck from the backend, sorts the cached card catalog into
 * one list per filter, and draws filter 0, page 1. Tab clicks, the page buttons and horizontal
 * drags all go through DrawCards. DrawCards keeps currentFilter and currentPage, and paging runs
 * across filters: stepping past a filter's last page moves on to the next filter. The deck map
 * built on fetch is kept current by card popup updates, and the credits label follows account
 * credit changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AlbumPageBehaviour : MonoBehaviour 
{
	private const int NUM_AGES = 9;
	private const float CARD_HEIGHT = 340f;
    private const int MAX_ROW = 3;						// max number of rows of cards on album page
    private const float SCREEN_RATIO_THRESHOLD = 1.5f;  // if screen ratio is bigger than this, only put 2 rows of cards
    private const int CARDS_PER_PAGE_169 = 10;          // number of cards per page for wide screen
    private const int CARDS_PER_PAGE_43 = 15;           // number of cards per page for narrow screen

	private const string PAG_ABREV = "page_abreviation";
	private const string SELL_REP_TITLE = "sell_rep";
	private const string SELL_REP_MESSAGE = "sell_rep_message";
	private const string NOT_SELL_REP = "not_sell_rep";
	
	public event Action<string,string> UpdateUserDeck;
	
	[SerializeField] public float shadowedAlpha = 0.5f;
	[SerializeField] private RectTransform cardsContainer;
    [SerializeField] private GameObject thirdRow;
	[SerializeField] private Text infoPages;
	[SerializeField] private Button nextPageButton;
	[SerializeField] private Button prevPageButton;
	[SerializeField] private Text cardCreditsToShow;
    
    [SerializeField] private GameObject[] filterTabsOn;
    [SerializeField] private GameObject[] filterTabsOff;
    [SerializeField] private GameObject[] filterLabels;
    [SerializeField] private Image upperPositionColorBand;
    [SerializeField] private Image lowerPositionColorBand;
    [SerializeField] private Color otherCardsColor;

    [SerializeField] private MenusButtonBehaviour menuButtons;
    
    /// <summary>
    /// One card list per filter, indexed by the numeric value of AbstractCard.Position_t; the last
    /// list also holds every card that is not a PlayerCard.
    /// </summary>
    private List<AbstractCard>[] pageInfo;
	private CardSlotBehaviour[] cardSlots;
    private int cardsPerPage;
    private int currentPage;
    private int currentFilter;
    private Dictionary<string, object> infoToSet;
    private int numTotalPages;
    /// <summary>
    /// Set by OnBeginDrag and cleared after the first page turn, so that one drag turns one page at
    /// most.
    /// </summary>
    private bool allowPageTurn = false;
    private List<int[]> filterTabsOrder;
    
    private Vector3 prevMousePosition = Vector3.zero;

    /// <summary>
    /// Holds only the catalog cards the player owns, keyed by card id; cards missing here are drawn
    /// shadowed.
    /// </summary>
    private Dictionary<string, DeckCardInfo> userDeck;


    private void Awake()
    {		
        // The slots are looked up while the third row is still active; DrawCards uses slot index 0
        // to cardsPerPage - 1.
        cardSlots = cardsContainer.GetComponentsInChildren<CardSlotBehaviour>();
                
        // ratio is greater than "screenRatioThreshold" -> wide screen
        float screenRatio = (float)Screen.width / (float)Screen.height;
        // For example, 1920x1080 gives 1.78, so 10 cards are shown and the third row is hidden;
        // 1024x768 gives 1.33, so 15 cards are shown.
        if (screenRatio >= SCREEN_RATIO_THRESHOLD)
        {
            cardsPerPage = CARDS_PER_PAGE_169;
            thirdRow.SetActive(false);
        }
        else
        {
            cardsPerPage = CARDS_PER_PAGE_43;
        }        
    }
    
    private void Start()
    {
        // These subscriptions are removed again in OnDestroy, so the singletons keep no callbacks
        // into a destroyed page.
        CardPopupBehaviour.Instance.OnCardInfoUpdated += OnCardInfoUpdated;
        Account.Instance.CardCreditsChange += OnCardCreditsChange;

	    for (int i = 0; i < cardSlots.Length; i++)
	    {
		    // assign events delegates for book page drag
		    cardSlots[i].PageElement.ManagePagesOnBeginDrag = OnBeginDrag;
		    cardSlots[i].PageElement.ManagePagesOnDrag = OnDrag;
		}
        
        cardCreditsToShow.text = Account.Instance.CardCredits.ToString();
    }

    private void OnDestroy()
    {
	    CardPopupBehaviour.Instance.OnCardInfoUpdated -= OnCardInfoUpdated;
	    Account.Instance.CardCreditsChange -= OnCardCreditsChange;
    }

	#region DRAGGING METHODS
	
    public void OnBeginDrag()
    {
	    // store mouse position in a auxiliar variable
	    prevMousePosition = Input.mousePosition;

	    // gets the page turn started = true
	    allowPageTurn = true;
	}

    public void OnDrag()
    {
	    // Direction is measured against the position from the previous drag call, not the drag
	    // start. Moving right turns back and moving left turns forward. A call with an unchanged x
	    // turns nothing and keeps the flag set.
	    if (Input.mousePosition.x > prevMousePosition.x)
		{
			if (allowPageTurn)
			{
	            OnPrevPageClick();
			    // si ha empezado a pasar página y ha vuelto atrás => pasa a ser false
			    // el flag allowPageTurn impide que extraiga multiples páginas de una sola mano
	            allowPageTurn = false;
			}    
		}
		else if ((Input.mousePosition.x < prevMousePosition.x) && allowPageTurn)
		{
			OnNextPageClick();
		   // si ha empezado a pasar página y ha vuelto atrás => pasa a ser false
		   // el flag allowPageTurn impide que extraiga multiples páginas de una sola mano
		    allowPageTurn = false;
		}

	    //assign to auxiliar variable the mouse position for a further calculation
	    prevMousePosition = Input.mousePosition;
	}
	
	#endregion
	
	#region PUBLIC METHODS

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	/// <summary>
	/// The steps depend on the deck arriving first. ArrangeCards reads userDeck, InitOrderTabs must
	/// fill filterTabsOrder before SetTabs uses it, and DrawCards sets currentFilter to 0 before
	/// the tab reset loop reads it. If the fetch fails, none of this runs.
	/// </summary>
	public void SetScreen()
	{
		GetUserDeck(() =>
		{
			ArrangeCards();
			InitOrderTabs();
			DrawCards(0, 1, CalculateMaxPage(0));
			
			// Resets every tab to its off state, then turns on only the current filter's tab and
			// label.
			for (int i = 0; i < filterTabsOff.Length; i++)
	        {
	            filterTabsOff[i].SetActive(true);
	            filterTabsOn[i].SetActive(false);
	            filterLabels[i].SetActive(false);
	        }
	        filterTabsOn[currentFilter].SetActive(true);
	        filterTabsOff[currentFilter].SetActive(false);
	        filterLabels[currentFilter].SetActive(true);
		});
    }

    /// <summary>
    /// Builds userDeck from the server reply and then calls onDeckGot; on failure the error is
    /// passed to ErrorHandler and the callback is not called.
    /// </summary>
    private void GetUserDeck(Action onDeckGot)
    {
        // from server
        BackendRequests.GetPlayerDeck(delegate(bool ok, object result)
        {
            if (ok)
            {
                Dictionary<string, object> message = result as Dictionary<string, object>;
                Dictionary<string, object> deck = message["album"] as Dictionary<string, object>;
                List<object> players = deck["players"] as List<object>;
                List<object> equipments = deck["equipments"] as List<object>;
                List<object> stadiums = deck["stadiums"] as List<object>;
                
                // Merges players, equipments and stadiums into one map keyed by id, so the catalog
                // passes below need one lookup each.
                Dictionary<string, object> reserve = new Dictionary<string, object>();
                
                for (int i = 0; i < players.Count; i++)
                {
                    Dictionary<string, object> player = (Dictionary<string, object>)players[i];
                    string id = (string)player["id"];
                    reserve[id] = player;
                }
                
                for (int i = 0; i < equipments.Count; i++)
                {
                    Dictionary<string, object> e = (Dictionary<string, object>)equipments[i];
                    string id = (string)e["id"];
                    reserve[id] = e;
                }
                
                for (int i = 0; i < stadiums.Count; i++)
                {
                    // Stadiums arrive as bare numbers rather than dictionaries, so their key is
                    // built as "s" plus the number; for example, 7 becomes "s7".
                    string id = "s" + Convert.ToInt32(stadiums[i]);
                    reserve[id] = stadiums[i];
                }

                userDeck = new Dictionary<string, DeckCardInfo>();

                // Only catalog cards present in the reply enter userDeck. Equipment gets its
                // quantity as tokens, a level of -1 and inTeam false.
                for (int i = 0; i < CacheBehaviour.Instance.EquipmentCardsList.Count; i++)
                {
                    EquipmentCard card = CacheBehaviour.Instance.EquipmentCardsList[i];
                    string id = card.Id;

                    if (reserve.ContainsKey(id))
                    {
                        Dictionary<string, object> playerDeckInfo = (Dictionary<string, object>)reserve[id];
                        int tokens = Convert.ToInt32(playerDeckInfo["quantity"]);
                        userDeck[id] = new DeckCardInfo(tokens, -1, false);
                    }
                }
                
                for (int i = 0; i < CacheBehaviour.Instance.StadiumCardsList.Count; i++)
                {
                    StadiumCard card = CacheBehaviour.Instance.StadiumCardsList[i];
                    string id = card.Id;

                    if (reserve.ContainsKey(id))
                    {
                        // Stadiums carry no quantity, so they are stored with 0 tokens.
                        userDeck[id] = new DeckCardInfo(0, -1, false);
                    }
                }
                
                for (int i = 0; i < CacheBehaviour.Instance.PlayerCardsList.Count; i++)
                {
                    PlayerCard card = CacheBehaviour.Instance.PlayerCardsList[i];
                    string id = card.Id;

                    if (reserve.ContainsKey(id))
                    {
                        Dictionary<string, object> playerDeckInfo = (Dictionary<string, object>) reserve[id];
                        // A player entry that lacks any of quantity, level or inTeam is left out,
                        // so that card is drawn as not owned.
                        if (playerDeckInfo.ContainsKey("quantity") &&
                            playerDeckInfo.ContainsKey("level") &&
                            playerDeckInfo.ContainsKey("inTeam"))
                        {
                            int tokens = Convert.ToInt32(playerDeckInfo["quantity"]);
                            int level = Convert.ToInt32(playerDeckInfo["level"]);
                            bool inTeam = (bool) playerDeckInfo["inTeam"];
                            userDeck[id] = new DeckCardInfo(tokens, level, inTeam);
                        }
                    }
                }

                if (onDeckGot != null)
                {
                    onDeckGot();
                }
            }
            else
            {
                Dictionary<string, object> result2 = result as Dictionary<string, object>;
                ErrorHandler.Instance.ServerError(0, result2, null, ErrorHandler.auth_type.none);
            }
        });
    }

    /// <summary>
    /// The button's ButtonId is used directly as the filter index, and the view always opens on
    /// that filter's first page.
    /// </summary>
    public void OnFilterClick(BaseEventData data)
    {
        IdentifiableButtonBehaviour button = data.selectedObject.GetComponent<IdentifiableButtonBehaviour>();
        int id = button.ButtonId;
        int page = 1;
        int maxPage = CalculateMaxPage(id);
        DrawCards(id, page, maxPage);
    }
    
    public void OnNextPageClick()
    {
        int newFilter;
        int newPage;
        int newMaxPage = CalculateMaxPage(currentFilter);

        // Stays in the current filter while it has pages left. Otherwise it moves to page 1 of the
        // next filter. On the last page of the last filter, it redraws the same page.
        if (currentPage + 1 <= newMaxPage)
        {
			newPage = currentPage + 1;
			newFilter = currentFilter;
        }
        else
        {
            if (currentFilter + 1 <= pageInfo.Length - 1)
            {
				newFilter = currentFilter + 1;
				newPage = 1;
            }
            else
            {
	            newFilter = pageInfo.Length - 1;
	            newPage = currentPage;
            }
            
            newMaxPage = CalculateMaxPage(newFilter);
        }

        DrawCards(newFilter, newPage, newMaxPage);
    }
    
    public void OnPrevPageClick()
    {
        int newFilter;
        int newPage;
        int newMaxPage = CalculateMaxPage(currentFilter);
        
        // Going back from page 1 lands on the last page of the previous filter. On page 1 of
        // filter 0, it redraws that same page.
        if (currentPage - 1 > 0)
        {
            newPage = currentPage - 1;
			newFilter = currentFilter;
		}
        else // currentPage - 1 == 0
        {
	        if (currentFilter - 1 >= 0)
	        {
		        newFilter = currentFilter - 1;
		        newMaxPage = CalculateMaxPage(newFilter);
		        newPage = newMaxPage;
            }
	        else
	        {
		        newFilter = 0;
		        newPage = 1;
	        }
        }
        
        DrawCards(newFilter, newPage, newMaxPage);
    }
    
    #endregion
    
    #region AUXILIAR METHODS

    /// <summary>
    /// This must run before DrawCards updates currentFilter, since it turns off the tab of the
    /// filter being left.
    /// </summary>
    private void SetTabs(int filter)
    {
        filterTabsOn[currentFilter].SetActive(false);
        filterTabsOff[currentFilter].SetActive(true);
        filterTabsOff[filter].SetActive(false);
        filterTabsOn[filter].SetActive(true);
        filterLabels[currentFilter].SetActive(false);
        filterLabels[filter].SetActive(true);
        
        SetTabsOrder(filter);

        // The filter index is cast back to the position enum. ALL gets otherCardsColor, and any
        // other position gets its color by enum name from positionsDictionary.
        AbstractCard.Position_t position = (AbstractCard.Position_t) (filter);
        Color aux = otherCardsColor;
        if (position != AbstractCard.Position_t.ALL)
        {
            aux = CacheBehaviour.Instance.positionsDictionary.Dictionary[position.ToString()];
            
        }
        upperPositionColorBand.color = aux;
        lowerPositionColorBand.color = aux;
    }
    
    private int CalculateMaxPage(int filter)
    {
        // Rounds up and never returns less than 1; for example, 23 cards at 10 per page gives 2 +
        // 1 = 3, and 0 cards gives 1.
        int numPages = pageInfo[filter].Count / cardsPerPage;
        numPages += pageInfo[filter].Count % cardsPerPage > 0 ? 1 : 0;
        numPages = numPages == 0 ? 1 : numPages;
        return numPages;
    }
    
    // arrange all cards in page book
    private void ArrangeCards()
    {
        int numberOfFilters = Enum.GetNames(typeof(AbstractCard.Position_t)).Length;
        pageInfo = new List<AbstractCard>[numberOfFilters];

        // initialize filters
        for (int i = 0; i < pageInfo.Length; i++)
        {
            pageInfo[i] = new List<AbstractCard>();
        }
        
        for (int i = 0; i < CacheBehaviour.Instance.CardsList.Count; i++)
        {
            AbstractCard card = CacheBehaviour.Instance.CardsList[i];

            // Each non-PlayerCard, and any null catalog entry, goes to the last filter list. A
            // PlayerCard goes to the list at its position index and takes its level from the deck
            // when owned.
            bool isPlayerCard = card != null && card.GetType() == typeof(PlayerCard);
            if (isPlayerCard)
            {
                PlayerCard auxCard = (PlayerCard)card;
                
                int i_pos = (int)auxCard.Position;

                if (userDeck.ContainsKey(auxCard.Id))
                {
                    auxCard.Level = userDeck[auxCard.Id].Level;
                }
                pageInfo[i_pos].Add(auxCard);
            }
            else
            {
	            pageInfo[pageInfo.Length - 1].Add(card);
            }
        }
        
        // calculate number of pages of each set (all, posiciones and goalkeeper)
        numTotalPages = 0;
        // Adds up the page counts of all filters, using the same rounding as CalculateMaxPage, to
        // give the total shown in the page label.
        for (int i = 0; i < pageInfo.Length; i++)
        {
            int totalNumCardsInFilter = pageInfo[i].Count;
            int pagesInFilter = totalNumCardsInFilter / cardsPerPage;
            pagesInFilter += totalNumCardsInFilter % cardsPerPage == 0 ? 0 : 1;
            pagesInFilter += pagesInFilter == 0 ? 1 : 0;    // if less than one page, fill it
            numTotalPages += pagesInFilter;
        }

        // Only the position lists are sorted, so every element can be cast to PlayerCard. LINQ
        // OrderBy is stable, so the second sort makes Quality the main key and SkillValue the tie
        // breaker.
        for (int i = 0; i < pageInfo.Length - 1; i++)
        {
            List<AbstractCard> auxiliar = pageInfo[i].OrderBy(element => ((PlayerCard)element).ProgressValues.SkillValue).ToList();
            List<AbstractCard> final = auxiliar.OrderBy(element => ((PlayerCard)element).Quality).ToList();
            pageInfo[i] = final;
        }
    }
    
    private void DrawCards(int filter, int page, int maxPage)
    {
        SetTabs(filter);
        HideAllCards();
        nextPageButton.gameObject.SetActive(true);
        prevPageButton.gameObject.SetActive(true);
        
        if (page != 0)
        {
	        // Counts the pages of all earlier filters and adds the page number, giving the page's
	        // place across the whole album. For example, with 3 and 1 pages before filter 2, page
	        // 2 is shown as 6.
	        int numPaginasGuardadasHastaData = 0;
	        for (int i = 0; i < filter; i++)
	        {
		        int totalNumCardsInFilter = pageInfo[i].Count;
		        int pagesInFilter = totalNumCardsInFilter / cardsPerPage;
		        pagesInFilter += totalNumCardsInFilter % cardsPerPage == 0 ? 0 : 1;
		        pagesInFilter += pagesInFilter == 0 ? 1 : 0;    // if less than one page, fill it
		        numPaginasGuardadasHastaData += pagesInFilter;
	        }
	        numPaginasGuardadasHastaData += page;
	        // True when page * cardsPerPage reaches the list size; for example, 23 cards on page 3
	        // at 10 per page draws indices 20 to 22 into slots 0 to 2.
	        bool isLastPage = (((page - 1) * cardsPerPage) + cardsPerPage) >= pageInfo[filter].Count;
	        int fin = isLastPage ? pageInfo[filter].Count : cardsPerPage * page;
	        for (int i = (page - 1) * cardsPerPage; i < fin; i++)
	        {
		        AbstractCard card = pageInfo[filter][i];
		        
                bool hasCard = card != null && userDeck.ContainsKey(card.Id);
                bool isInTeam = false;
                if (hasCard && card != null && card.GetType() == typeof(PlayerCard))
                {
                    ((PlayerCard)card).Level = userDeck[card.Id].Level;
                    isInTeam = userDeck[card.Id].InTeam;
                }
                
                // Unowned cards get 0 tokens and are drawn at shadowedAlpha; owned player cards
                // also pick up their current level and team flag from userDeck.
                bool shadowed = !hasCard;
		        int tokens = 0;
		        if (!shadowed)
		        {
                    if (userDeck.ContainsKey(card.Id))
                    {
                        tokens = userDeck[card.Id].Tokens;
                    }
		        }
		        
		        int index = i % cardsPerPage;
		        CardSlotBehaviour current = cardSlots[index];
                current.PageElement.Shadowed = shadowed;
                current.Show(card, tokens, true, shadowed, isInTeam, shadowed ? shadowedAlpha : 1.0f);
	        }
	        
	        // The next button is hidden only on the last page of the last filter, and the previous
	        // button only on page 1 of filter 0.
	        if (filter == pageInfo.Length - 1 && page >= maxPage)
	        {
		        nextPageButton.gameObject.SetActive(false);
	        }
	        if (filter == 0 && page <= 1)
	        {
		        prevPageButton.gameObject.SetActive(false);
	        }
        
            infoPages.text = Localization.Instance.Get(PAG_ABREV) + " " + numPaginasGuardadasHastaData + " / " + numTotalPages;
        }

        currentFilter = filter;
        currentPage = page;
    }
    
    private void HideAllCards()
    {
        for (int i = 0; i < cardSlots.Length; i++)
        {
            cardSlots[i].Hide();
        }
    }
    
    /// <summary>
    /// The id must already be in userDeck, or the indexer throws. Pages already drawn are not
    /// redrawn here.
    /// </summary>
    private void OnCardInfoUpdated(string id, int newTokens, int newLevel)
    {
        userDeck[id].Tokens = newTokens;
        userDeck[id].Level = newLevel;

        menuButtons.RefreshAlerts();
    }

    private void OnCardCreditsChange(int cardCredits)
    {
        cardCreditsToShow.text = cardCredits.ToString();
    }
    
    /// <summary>
    /// Each entry of the filter's order array names a tab, and that tab is moved to the sibling
    /// index of its place. Only the off tabs are reordered.
    /// </summary>
    private void SetTabsOrder(int filter)
    {
        int[] order = filterTabsOrder[filter];
        for (int i = 0; i < filterTabsOff.Length; i++)
        {
            int id = order[i];
            Transform theToggle = filterTabsOff[id].transform;
            theToggle.SetSiblingIndex(i);
        }
    }
    
    private void InitOrderTabs()
    {
        // These arrays are indexed by filter, so filters 0 and 1 share the same order.
        int[] ALL_ATTACK_MIDDLE_DEFENSE_KEEPER = new[] { 4, 3, 2, 1, 0 };
        int[] ALL_ATTACK_MIDDLE_DEFENSE_KEEPER_2 = new[] { 4, 3, 2, 1, 0 };
        int[] ALL_ATTACK_MIDDLE_KEEPER_DEFENSE = new[] { 4, 3, 2, 0, 1 };
        int[] ALL_ATTACK_KEEPER_MIDDLE_DEFENSE = new[] { 4, 0, 3, 1, 2 };
        int[] ALL_KEEPER_ATTACK_MIDDLE_DEFENSE = new[] { 0, 4, 1, 2, 3 };
        filterTabsOrder = new List<int[]>()
        {
            ALL_ATTACK_MIDDLE_DEFENSE_KEEPER,
            ALL_ATTACK_MIDDLE_DEFENSE_KEEPER_2,
            ALL_ATTACK_MIDDLE_KEEPER_DEFENSE,
            ALL_ATTACK_KEEPER_MIDDLE_DEFENSE,
            ALL_KEEPER_ATTACK_MIDDLE_DEFENSE
        };
    }
    #endregion
}
