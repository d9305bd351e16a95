/*
 * Drives the stadium screen. It pairs each StadiumComponent child with the cached card at the same
 * index, locks every card above the account's current stadium, centres the carousel on the current
 * one, and shows its name, income and localized description. Buttons and element drags are passed
 * on to the carousel. Each finished carousel step moves the selection by one number through
 * SelectStadium, which then refreshes the labels and ownership icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class StadiumsBehaviour : MonoBehaviour
{
	#region attributes

	[SerializeField]
	private ResizableCarousel carousel;
	[SerializeField]
	private Image ownedIcon;
	[SerializeField]
	private Image currentIcon;
	[SerializeField]
	private Image notOwnedIcon;
	[SerializeField]
	private Color lockedColor;

	[SerializeField]
	private Text currentStadiumNameLabel;
	[SerializeField]
	private Text currentStadiumCreditsLabel;
	[SerializeField]
	private Text currentStadiumDescriptionLabel;

	[SerializeField]
	private ScrollRect infoScroll;

	private StadiumCard currentStadium;
	private StadiumComponent[] stadiumsList;

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		carousel.OnMovementCompleted += SelectStadium;
		stadiumsList = gameObject.GetComponentsInChildren<StadiumComponent>();

		StadiumCard currentStadiumCard;
		StadiumComponent currentComponent;
		// Child order must match StadiumCardsList order, and the list needs at least as many cards
		// as there are children.
		for (int i = 0; i < stadiumsList.Length; ++i)
		{
			currentStadiumCard = CacheBehaviour.Instance.StadiumCardsList[i];
			currentComponent = this.stadiumsList[i];
			currentComponent.OnElementBeginDrag += this.OnElementBeginDrag;
            currentComponent.OnElementDrag += this.OnElementDrag;

			currentComponent.SetInfo(currentStadiumCard);

			// Cards numbered at or below the current stadium are unlocked.
			if (currentStadiumCard.Num <= Account.Instance.CurrentStadium)
			{
				currentComponent.UnlockStadium();
			}
			else
			{
				currentComponent.LockStadium(this.lockedColor);
			}
		}
	}

	void Start()
	{
		currentStadium = CacheBehaviour.Instance.GetStadiumCard(Account.Instance.CurrentStadium);
		ActivateOwnIcon();
		// Numbers start at 1, so card 1 needs no shift.
		carousel.SetPosition(currentStadium.Num - 1);
		UpdateDisplayedInfo();
	}
    #endregion

    #region Handlers
	public void OnNextButtonClicked()
	{
		// A left step brings the next, higher-numbered stadium to the centre.
		carousel.MoveLeft();
	}
	public void OnPrevoiusButtonClicked()
	{
		carousel.MoveRight();
	}

    #endregion

   	private void UpdateDisplayedInfo()
	{
		currentStadiumNameLabel.text = currentStadium.Name;
		currentStadiumCreditsLabel.text = currentStadium.WinIncomes.ToString();
		// Setting 1 puts the description scroll back at the top for each new stadium.
		infoScroll.verticalNormalizedPosition = 1f;
		currentStadiumDescriptionLabel.text = Localization.Instance.Get(currentStadium.Description, new string[0]);
	}

	private void ActivateOwnIcon()
	{
		// The three comparisons are exclusive, so exactly one icon shows.
		this.currentIcon.enabled = currentStadium.Num == Account.Instance.CurrentStadium;
		this.ownedIcon.enabled = currentStadium.Num < Account.Instance.CurrentStadium;
		this.notOwnedIcon.enabled = currentStadium.Num > Account.Instance.CurrentStadium;
	}

	private void OnDestroy()
	{
		// Unsubscribes so the carousel and components stop calling into this destroyed object.
		this.carousel.OnMovementCompleted -= SelectStadium;
		StadiumComponent currentComponent;
		for (int i = 0; i < stadiumsList.Length; ++i)
		{
			currentComponent = this.stadiumsList[i];
			currentComponent.OnElementBeginDrag -= this.OnElementBeginDrag;
            currentComponent.OnElementDrag -= this.OnElementDrag;
		}
	}

	private void SelectStadium(bool lastMovement)
	{
		// true means the carousel went right, to the previous stadium; for example, Num 1 going
		// right gives 0, which is clamped to 1.
		int numberID = lastMovement ? currentStadium.Num - 1 : currentStadium.Num + 1;
		if(numberID < 1)
		{
			numberID = 1;
		}
		else if(numberID > CacheBehaviour.Instance.StadiumCardsList.Count)
		{
			numberID = CacheBehaviour.Instance.StadiumCardsList.Count;
		}

		currentStadium = CacheBehaviour.Instance.GetStadiumCard(numberID);
		UpdateDisplayedInfo();
		ActivateOwnIcon();
	}

	private void OnElementBeginDrag()
	{
		// Passing null works because the carousel's drag handlers read Input.mousePosition, not
		// the event data.
		this.carousel.OnBeginDrag(null);
	}

    private void OnElementDrag()
    {
        this.carousel.OnDrag(null);
    }
}
