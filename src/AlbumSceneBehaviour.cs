using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Album screen that sets up the page and offers the tutorial on demand.
/// </summary>
public class AlbumSceneBehaviour : MonoBehaviour
{
    private const string TUTORIAL_ALBUM = "A";
    private const string TUTORIAL_CHAPTER_ON_DEMAND = "01";

    [SerializeField]
    private AlbumPageBehaviour page;        // Page that shows over the screen.

    [SerializeField]
    private GameObject categoriesFilterButtons;

    [SerializeField]
    private TutorialManager tutorial;

    private List<AbstractCard> cardsList;   // Complete cards list.

    /// <summary>
    /// Standard Monobehaviour method called on load.
    /// Allows run code before initial setup.
    /// </summary>
    private void Awake()
    {
        this.cardsList = new List<AbstractCard>();
    }

    private void Start()
    {
        // The page is set before the loading popup hides, so the screen is ready when revealed.
        this.page.SetScreen();

        // Offers pop up only after the tutorial is finished, so they never interrupt it.
        if (Account.Instance.IsTutorialFinished)
        {
            OffersPopupBehaviour.Instance.CheckOfferPopup();
        }

        LoadingPopupBehaviour.Instance.Hide(false);
    }

    public void PlaySwipeSound()
    {
        AudioManager.Instance.PlaySwipe();
    }

    public void ShowTutorialOnDemand()
    {
        // Chapter 0 is passed directly; the tutorial constants above are not used here.
        this.tutorial.ShowTutorialOnDemand(0);
    }
}
