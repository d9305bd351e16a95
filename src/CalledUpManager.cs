/*
 * Runs the called-up panel with the same rise, hide and hover-swap flow as the bench, but over
 * eight card slots instead of six. Awake and Start set up the singleton, child objects and lowered
 * state, and in the pre-game scene the panel deactivates itself. Update scrolls the carousel
 * during a drag and swaps players after the pointer has stayed over the elements for
 * swapCardStayTime. PutCardInBench exchanges players between two active cards and tells
 * LineupManager through PlayerSwitchMade. The toggle sound is played in ShowBench, so direct calls
 * to RiseBench and HideBench are silent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CalledUpManager : MonoBehaviour
{
    /// <summary>
    /// A duplicate instance destroys its own GameObject in Awake.
    /// </summary>
    private static CalledUpManager instance;
	public float movementTime;
	public float scaleTime;
	/// <summary>
	/// The position of each card in this array is the "situation" slot, up to eight, used by
	/// SetNSummonedPlayers and GetNSummonedPlayers.
	/// </summary>
	private LineUpCard[] nSummonedCards;
    private Carousel carousel;
    private ElementMovement eMovement;
    private GameObject title, externalLabel;

    /// <summary>
    /// Set true in Start; within this class it changes only through IsBenchDown.
    /// </summary>
    private bool isBenchDown;
    private bool isHoveringBench;
    private bool isMovingBench;
    private float swapCardStayCounter;
    private Transform pointerOverElement;
    /// <summary>
    /// Set after a hover swap and stops carousel scrolling; cleared only through SwitchDone.
    /// </summary>
    private bool switchDone;

    //Swap
    public float swapCardStayTime=0.5f;

    //Carousel
    public float carouselDragThreshold=10.0f;


	public static CalledUpManager Instance
    {
        get { return instance; }
    }

	public bool SwitchDone{
		get{ return switchDone; }
		set{ switchDone=value; }
	}

    public bool IsBenchDown
    {
        get { return isBenchDown; }
        set { isBenchDown = value; }
    }

    public bool IsMovingBench
    {
        get { return isMovingBench; }
        set { isMovingBench = value; }
    }

	private void Awake(){
        if (instance == null){
            instance = this;
            eMovement = transform.GetComponent<ElementMovement>();
			nSummonedCards=transform.GetComponentsInChildren<LineUpCard>();
            Transform cardsTransform = transform.FindChild("Cards");
            title = transform.FindChild("Title").gameObject;
            carousel = cardsTransform.GetComponent<Carousel>();
            externalLabel = transform.FindChild("ExternalLabel").gameObject;
            carousel.OnCardDrag += OnCardDrag;

            // Active cards fail the !IsPlayerCardActive checks, so drags that start from this
            // panel do not open it or trigger hover swaps.
            for (int i = 0; i < nSummonedCards.Length; i++) {
				nSummonedCards[i].IsPlayerCardActive = true;
			}
        }else{
            Destroy(gameObject);
        }
	}

	// Use this for initialization
	private void Start () {
        carousel.SetScalesInit();
        carousel.SetElementsScaleZero();
        carousel.EnableDragging(false);
        transform.position = eMovement.transformFrom.position;
        isBenchDown = true;
        ShowExternalLabel(false);
        swapCardStayCounter=swapCardStayTime;

        // In the pre-game scene the panel switches itself off while isBenchDown stays true. As a
        // result, BenchManager.OnClick keeps opening the bench instead of entering called-up mode.
        if (ScenesManagerBehaviour.Instance.CurrentScene.Equals(ScenesManagerBehaviour.Instance.PreGameScene)){
            gameObject.SetActive(false);
            isBenchDown = true;
        }
    }
    private void Update()
    {
        // Scrolls only while a drag hovers a raised, stationary panel and switchDone is false.
        if (LineupManager.Instance.CardDragged != null && !switchDone && isHoveringBench && !isBenchDown && !isMovingBench && !carousel.Moving)
        {
            carousel.MoveCarouselOnDrag();
        }

        pointerOverElement = carousel.PointerOverElement();

        if (pointerOverElement==null)
        {
            swapCardStayCounter = swapCardStayTime;
        }

        // The counter keeps running as the pointer crosses from one element to another and resets
        // only when no element is under the pointer; the swap goes to the element hovered when it
        // reaches zero.
        if (!carousel.Moving && pointerOverElement!=null && LineupManager.Instance.CardDragged!=null && !LineupManager.Instance.CDraggedBehaviour.IsPlayerCardActive) {
            
                if (swapCardStayCounter > 0)
                {
                    swapCardStayCounter -= Time.deltaTime;
                }
                else
                {
                    swapCardStayCounter = swapCardStayTime;
                    SwapCardInfo();
                    //destroy glow
                    carousel.ElementCursorOver = null;

					switchDone = true;
                }
           
        }
       
    }
    private void OnDestroy()
    {
        carousel.OnCardDrag -= OnCardDrag;
    }

    /// <summary>
    /// Publishes the carousel's dragged card to LineupManager, or clears it when the card is null.
    /// </summary>
    private void OnCardDrag(CarouselDragableElement card)
    {
        LineupManager.Instance.CardDragged = card!=null?card.gameObject:null;
    }

	/// <summary>
	/// Swaps only when the panel is not moving and both the dragged card and passiveCard are
	/// active. It then sets PlayerSwitchMade and clears CardDragged, so the drag ends in
	/// LineupManager.
	/// </summary>
	public void PutCardInBench(LineUpCard passiveCard){

		if (!isMovingBench) {

			LineUpCard cardToSwitch = LineupManager.Instance.CDraggedBehaviour;
			if (cardToSwitch.IsPlayerCardActive && passiveCard.IsPlayerCardActive) {
				Player auxPlayer = passiveCard.MyPlayer;
				Player auxPlayerToSwitch = cardToSwitch.MyPlayer;

				passiveCard.MyPlayer = auxPlayerToSwitch;
				cardToSwitch.MyPlayer = auxPlayer;

				passiveCard.ShowCards ();
				cardToSwitch.ShowCards ();

				//hago que llegue a la linesup un mensaje
				LineupManager.Instance.PlayerSwitchMade = true;
                LineupManager.Instance.CardDragged = null;

                AudioManager.Instance.PlayPlayerChange();
			}
		}
	}

    /// <summary>
    /// Acts only when lowered; the toggle sound comes from ShowBench, not from here.
    /// </summary>
    public void RiseBench(){
		if (isBenchDown) {
            FadeScaleBench (true);
			MoveBench (false);
			ActivateTitle (false);
		}
	}

    /// <summary>
    /// Hides now if the panel is raised and idle, hides after scaleTime if the carousel is moving
    /// or scaling, and otherwise does nothing.
    /// </summary>
    public void HideBench(){
		if (!carousel.Moving && !carousel.Scaling && !isBenchDown) {
			DoHideBench ();
        }else if(carousel.Moving || carousel.Scaling){
			// The delayed DoHideBench does not recheck the panel state when it runs.
			Invoke ("DoHideBench", scaleTime);
        }
	}

    public void HideBenchDelay() {
            Invoke("DoHideBench", scaleTime);
    }

    /// <summary>
    /// Opens only for an inactive dragged card when the drag slot is empty and the pointer was not
    /// already hovering.
    /// </summary>
    public void OnPointerEnterInBench(){
        if (carousel.DraggedElementSlot.childCount == 0 && !isHoveringBench && LineupManager.Instance.CardDragged != null && !LineupManager.Instance.CDraggedBehaviour.IsPlayerCardActive) {
			ShowBench (true);
			isHoveringBench = true;
        }
	}

	public void OnPointerExitFromBench(){
        if (isHoveringBench && LineupManager.Instance.CardDragged != null && !LineupManager.Instance.CDraggedBehaviour.IsPlayerCardActive) {
			ShowBench (false);
			isHoveringBench = false;
		}
	}

    public void OnClick()
    {
        // Mirrors BenchManager.OnClick: this panel opens only while the bench is lowered or
        // moving; if the bench is raised, the click enters called-up mode.
        if ((BenchManager.Instance.IsBenchDown || BenchManager.Instance.IsMovingBench) && isBenchDown)
        {
            ShowBench(true);
        }
        else if (!BenchManager.Instance.IsBenchDown && isBenchDown)
        {
            LineupManager.Instance.EnableCalledUpMode(true);
        }
    }

	public void ShowBench(bool show){

        // Plays before branching, even when RiseBench or HideBench then does nothing because the
        // panel is already in that state.
        AudioManager.Instance.PlayToggleBench();
		if (show) {
			RiseBench ();
		} else {
			HideBench ();
		}
	}

    public void ShowExternalLabel(bool enable) {
        externalLabel.SetActive(enable);
    }

	/// <summary>
	/// Needs one entry per card. An entry's situation picks the slot; a value of 8 or more is
	/// skipped and flagged, and then a single server error is reported after the loop.
	/// </summary>
	public void SetNSummonedPlayers(Dictionary<string, object>[] nSummoned){

        if (nSummoned.Length == nSummonedCards.Length)
        {
            bool error=false;
			for (int i = 0; i < nSummonedCards.Length; i++) {

				Dictionary<string, object> json = nSummoned [i];
                int situation = System.Convert.ToInt32(nSummoned[i]["situation"]);
                if (situation < 8)
                {
					LineUpCard card = nSummonedCards [situation];
					card.SetPlayerInfo (json);
                }
                else {
                    error = true;
                }
            }
			if(error)	
				ErrorHandler.Instance.ServerError (2, null, null, ErrorHandler.auth_type.none);
        }
        else
        {
            ErrorHandler.Instance.ServerError(2, null, null, ErrorHandler.auth_type.none);
        }
        
	}

	public Dictionary<string, object>[] GetNSummonedPlayers(){

        // Eight slots; any slots past the last card stay null.
        Dictionary<string, object>[] bench = new Dictionary<string, object>[8];

        for (int i = 0; i < nSummonedCards.Length; i++)
        {

			Dictionary<string, object> json = new Dictionary<string, object>();
            json["idTradingCard"] = nSummonedCards[i].GetIdTradingCard();
			json ["situation"] = i;

            bench[i] = json;
		}

        return bench;
	}

	public void EnableInteractableGlow(bool enable){
		carousel.EnableInteractableGlows (enable);
	}

	private void FadeScaleBench(bool fadeIn){
		carousel.SetElementsScaleTween (fadeIn, scaleTime);
	}

	private void MoveBench(bool down){
		eMovement.Move (down);
	}

	private void ActivateTitle(bool activate){
		title.SetActive (activate);
	}

	/// <summary>
	/// No sound here; ShowBench plays it for toggles that go through it.
	/// </summary>
	private void DoHideBench(){
		FadeScaleBench (false);
		MoveBench (true);
		ActivateTitle (true);
		carousel.EnableInteractableGlows(false);
    }

    /// <summary>
    /// Exchanges Player objects between the dragged and hovered cards, redraws both and hides the
    /// panel after swapCardStayTime.
    /// </summary>
    private void SwapCardInfo()
    {
        if(LineupManager.Instance.CardDragged!=null)
        {
            LineUpCard cardAux = LineupManager.Instance.CDraggedBehaviour;
            LineUpCard cardToSwap = pointerOverElement.GetComponent<LineUpCard>();

            Player auxPlayer = cardToSwap.MyPlayer;
            cardToSwap.MyPlayer = cardAux.MyPlayer;
            cardAux.MyPlayer = auxPlayer;

            cardToSwap.ShowPlayerCard();
            cardAux.ShowPlayerCard();
            Invoke("HideBench", swapCardStayTime);

            AudioManager.Instance.PlayPlayerChange();
        }
    }
}
