using UnityEngine;

/// <summary>
/// Slot that shows a PageElementBehaviour.
/// </summary>
public class CardSlotBehaviour : MonoBehaviour
{
    private CanvasGroup cGroup;

    private AlbumPageElementBehaviour myPageElement;

    public AlbumPageElementBehaviour PageElement
    {
        get { return this.myPageElement; }
    }

    /// <summary>
    /// Initial setup.
    /// </summary>
    private void Awake()
    {
        this.myPageElement = this.GetComponentInChildren<AlbumPageElementBehaviour>();
        // Both components must sit on this slot or a child, as Show and Hide use them unchecked.
        this.cGroup = this.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Shows the slot with its current card.
    /// </summary>
    public void Show(AbstractCard card, int tokens, bool drawRep, bool shadowed, bool inTeam, float alpha = 0f)
    {
        // The slot group is fully shown, while the element's own group alpha comes from the alpha
        // argument, so an alpha of 0 still leaves the card invisible.
        this.cGroup.alpha = 1f;
        this.cGroup.interactable = true;
        this.cGroup.blocksRaycasts = true;

        this.myPageElement.MyCard = card;
        this.myPageElement.ShowCards(tokens, drawRep, shadowed, inTeam, alpha);
    }

    /// <summary>
    /// Hides the slot from view.
    /// </summary>
    public void Hide()
    {
        // Hide leaves the element's card in place, so it reappears unchanged if the slot group is
        // restored directly.
        this.cGroup.alpha = 0f;
        this.cGroup.interactable = false;
        this.cGroup.blocksRaycasts = false;
    }
}
