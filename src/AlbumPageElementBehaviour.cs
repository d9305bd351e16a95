using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Element that shows cards on an album page.
/// </summary>
public class AlbumPageElementBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IPointerClickHandler
{
    [SerializeField]
    private float scaleTime = 0.5f;

    private VisualCardAbstract[] myVisualCards; // Visual cards container.

    private CanvasGroup cGroup;                 // Canvas group.

    private AbstractCard myCard;                // My card object.

    private bool shadowed;                      // Determines if card is shadowed.

    private int tokens;

    private bool inTeam;

    private Action managePagesOnDrag;

    private Action managePagesOnBeginDrag;

    /// <summary>
    /// Gets or sets a value indicating whether this
    /// card is shadowed.
    /// </summary>
    /// <value><c>true</c> if shadowed; otherwise, <c>false</c>.</value>
    public bool Shadowed
    {
        get { return this.shadowed; }
        set { this.shadowed = value; }
    }

    /// <summary>
    /// Gets or sets my card.
    /// </summary>
    /// <value>My card.</value>
    public AbstractCard MyCard
    {
        get { return this.myCard; }
        set { this.myCard = value; }
    }

    public Action ManagePagesOnDrag
    {
        get { return this.managePagesOnDrag; }
        set { this.managePagesOnDrag = value; }
    }

    public Action ManagePagesOnBeginDrag
    {
        get { return this.managePagesOnBeginDrag; }
        set { this.managePagesOnBeginDrag = value; }
    }

    /// <summary>
    /// Initial setup.
    /// </summary>
    private void Awake()
    {
        // Child order sets the slot indexes used below: player at 0, stadium at 1, equipment at 2.
        this.myVisualCards = this.GetComponentsInChildren<VisualCardAbstract>();
        this.cGroup = this.GetComponent<CanvasGroup>();

        // Every visual card starts hidden until ShowCards picks one.
        this.ResetVisualCards();
    }

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so the popup singleton must exist for this
        // element's whole life.
        CardPopupBehaviour.Instance.OnCardInfoUpdated += OnCardInfoUpdated;
    }

    private void OnDestroy()
    {
        CardPopupBehaviour.Instance.OnCardInfoUpdated -= OnCardInfoUpdated;
    }

    /// <summary>
    /// Event for when grid is begin dragged.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Both page delegates must be assigned before any drag, as they are called without a null
        // check.
        this.managePagesOnBeginDrag();
    }

    /// <summary>
    /// Event called while object is dragged.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnDrag(PointerEventData eventData)
    {
        this.managePagesOnDrag();
    }

    /// <summary>
    /// Shows the cards.
    /// </summary>
    /// <param name="tokens">Number of tokens.</param>
    /// <param name="drawRep">If set to <c>true</c> draw number of repetitions.</param>
    /// <param name="shadowed">If set to <c>true</c> the card show is shadowed.</param>
    public void ShowCards(int tokens, bool drawRep, bool shadowed, bool inTeam, float alpha)
    {
        // Only the visual matching the card type stays active; with a null card or an unknown type
        // all stay hidden.
        this.ResetVisualCards();

        // Negative alpha is clamped to 0, so the default of 0 from the slot leaves the element
        // transparent.
        this.cGroup.alpha = alpha > 0 ? alpha : 0;

        // The type test is exact, so a subclass of PlayerCard matches no branch and shows nothing.
        if (this.myCard != null && this.myCard.GetType() == typeof(PlayerCard))
        {
            // Tokens and team status are kept only for player cards, because only they open the
            // popup.
            this.tokens = tokens;
            this.inTeam = inTeam;
            VisualCardPlayer visualCard1 = (VisualCardPlayer)this.myVisualCards[0];
            visualCard1.NumTokens = tokens;
            visualCard1.InTeam = inTeam;
            visualCard1.gameObject.SetActive(true);
            visualCard1.ShowCard(this.myCard, drawRep, shadowed);
        }
        else if (this.myCard != null && this.myCard.GetType() == typeof(EquipmentCard))
        {
            VisualCardEquipment visualCard3 = (VisualCardEquipment)this.myVisualCards[2];
            visualCard3.NumTokens = tokens;
            visualCard3.gameObject.SetActive(true);
            visualCard3.ShowCard(this.myCard, drawRep, shadowed);
        }
        else if (this.myCard != null && this.myCard.GetType() == typeof(StadiumCard))
        {
            VisualCardStadium visualCard2 = (VisualCardStadium)this.myVisualCards[1];
            visualCard2.gameObject.SetActive(true);
            visualCard2.ShowCard(this.myCard, drawRep, shadowed);
        }
    }

    /// <summary>
    /// Method called when user click on element.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Shadowed cards and non-player cards ignore clicks.
        if (!this.shadowed && this.myCard != null && this.myCard.GetType() == typeof(PlayerCard))
        {
            PlayerCard card = (PlayerCard)this.myCard;
            CardPopupBehaviour.Instance.ShowCard(card, this.inTeam, this.tokens);
        }
    }

    /// <summary>
    /// Hides all visual cards on current element.
    /// </summary>
    private void ResetVisualCards()
    {
        for (int i = 0; i < this.myVisualCards.Length; i++)
        {
            this.myVisualCards[i].gameObject.SetActive(false);
        }
    }

    private void OnCardInfoUpdated(string id, int newTokens, int newLevel)
    {
        // Any card with a matching id is cast to PlayerCard, so a shared id with another card type
        // would throw.
        if (this.myCard != null && id.Equals(this.myCard.Id))
        {
            PlayerCard card = (PlayerCard)this.myCard;
            card.Level = newLevel;
            this.tokens = newTokens;
            VisualCardPlayer visualCard = (VisualCardPlayer)this.myVisualCards[0];
            visualCard.NumTokens = this.tokens;
            visualCard.gameObject.SetActive(true);
            // Repetitions are always drawn after an update, whatever ShowCards was given.
            visualCard.ShowCard(this.myCard, true, this.shadowed);
        }
    }
}
