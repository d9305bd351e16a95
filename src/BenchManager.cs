/*
 * Runs the bench panel: a carousel of lineup cards that rises when an inactive card is dragged
 * onto it and lowers again otherwise. Awake registers the singleton, finds the child objects and
 * subscribes to the carousel's drag event, and Start sets the panel to its lowered, empty-looking
 * state. Each frame, Update scrolls the carousel during a hovering drag; once the pointer has
 * stayed over the carousel elements for swapCardStayTime, it swaps players between the dragged
 * card and the hovered card and schedules the panel to hide. Drag state is shared through
 * LineupManager, and OnClick reads CalledUpManager's panel flags so that only one panel is opened.
 * SetBenchPlayers and GetBenchPlayers convert between card slots and dictionaries keyed by
 * "situation".
 */
using UnityEngine;
using System.Collections.Generic;

public class BenchManager : MonoBehaviour
{
    /// <summary>
    /// A second instance destroys its own GameObject in Awake, so this always refers to the first
    /// one.
    /// </summary>
    private static BenchManager instance;
	public float movementTime;
	public float scaleTime;
	private LineUpCard[] benchCards;
    private Carousel carousel;
    private ElementMovement eMovement;
    private GameObject title, externalLabel;

    /// <summary>
    /// Set true in Start; within this class it changes only through the IsBenchDown setter.
    /// </summary>
    private bool isBenchDown;
    private bool isHoveringBench;
    private bool isMovingBench;
    /// <summary>
    /// Seconds left before a hovered swap fires; reset to swapCardStayTime whenever the pointer is
    /// over no element or a swap fires.
    /// </summary>
    private float swapCardStayCounter;
    private Transform pointerOverElement;
    /// <summary>
    /// Set true after a swap, which stops Update from scrolling the carousel; it is cleared only
    /// through SwitchDone.
    /// </summary>
    private bool switchDone;

    //Swap
    public float swapCardStayTime=0.5f;

    //Carousel
    public float carouselDragThreshold=10.0f;


    public static BenchManager Instance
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
            // The position of each card in this array is the "situation" slot used by
            // SetBenchPlayers and GetBenchPlayers.
            benchCards = transform.GetComponentsInChildren<LineUpCard>();
            Transform cardsTransform = transform.FindChild("Cards");
            title = transform.FindChild("Title").gameObject;
            carousel = cardsTransform.GetComponent<Carousel>();
            externalLabel = transform.FindChild("ExternalLabel").gameObject;
            // Removed again in OnDestroy.
            carousel.OnCardDrag += OnCardDrag;

            // Marking bench cards active makes drags that start from them fail the
            // !IsPlayerCardActive checks, so they neither open the bench nor trigger swaps.
            for (int i = 0; i < benchCards.Length; i++) {
				benchCards[i].IsPlayerCardActive = true;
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
        // Starts at ElementMovement's start position with elements scaled to zero, which matches
        // isBenchDown being true.
        transform.position = eMovement.transformFrom.position;
        isBenchDown = true;
        ShowExternalLabel(false);
        swapCardStayCounter=swapCardStayTime;
    }
    private void Update()
    {
        // Scrolls only while a drag hovers a raised, stationary bench and switchDone is false.
        if (LineupManager.Instance.CardDragged != null && !switchDone && isHoveringBench && !isBenchDown && !isMovingBench && !carousel.Moving)
        {
            carousel.MoveCarouselOnDrag();
        }

        pointerOverElement = carousel.PointerOverElement();

        if (pointerOverElement==null)
        {
            swapCardStayCounter = swapCardStayTime;
        }

        // The counter is not reset when the pointer moves from one element to another, so the swap
        // targets whichever element is under the pointer when time runs out. For example, at 0.5 s
        // and 60 fps the counter reaches zero after about 30 frames, and the swap fires on the
        // following frame.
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
    /// Mirrors the carousel's drag into LineupManager so Update and the pointer handlers see the
    /// same card; a null card clears it.
    /// </summary>
    private void OnCardDrag(CarouselDragableElement card)
    {
        if (card != null)
          LineupManager.Instance.CardDragged = card.gameObject;

        LineupManager.Instance.CardDragged = card!=null?card.gameObject:null;
    }

    public void RiseBench(){
		if (isBenchDown) {
            AudioManager.Instance.PlayToggleBench();
			FadeScaleBench (true);
			MoveBench (false);
			ActivateTitle (false);
		}
	}

    /// <summary>
    /// The immediate path skips the tweens and state checks. Otherwise the panel hides now if it is
    /// raised and idle, hides after scaleTime if the carousel is moving or scaling, and stays as it
    /// is if it is already down and idle.
    /// </summary>
    public void HideBench(bool immediate = false)
    {
        if (immediate)
            HideBenchImmediate();
        else
            if (!carousel.Moving && !carousel.Scaling && !isBenchDown)
            {
                DoHideBench();
            }
            else if (carousel.Moving || carousel.Scaling)
            {
                // The delayed DoHideBench does not recheck the panel state when it runs.
                Invoke("DoHideBench", scaleTime);
            }
    }

    public void HideBenchDelay() {
            Invoke("DoHideBench", scaleTime);
    }

    private void HideBenchAfterSwap()
    {
        HideBench();
    }

    /// <summary>
    /// Opens only when the carousel's drag slot is empty, the pointer is not already hovering, and
    /// the dragged card is inactive.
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
        // A lowered bench opens when the called-up panel is lowered or moving; if that panel is
        // raised, the click switches LineupManager into called-up mode instead.
        if ((CalledUpManager.Instance.IsBenchDown || CalledUpManager.Instance.IsMovingBench) && isBenchDown)
        {
            ShowBench(true);
        }
        else if (!CalledUpManager.Instance.IsBenchDown && isBenchDown)
        {
            LineupManager.Instance.EnableCalledUpMode(true);
        }
    }

	public void ShowBench(bool show){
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
	/// Needs one entry per bench card. An entry with situation 2 fills benchCards[2]; an entry with
	/// situation 6 or more sets the error flag, but the other entries are still applied and one
	/// server error is reported. A length mismatch applies nothing and reports the error.
	/// </summary>
	public void SetBenchPlayers(Dictionary<string, object>[] bench){

        if (bench.Length == benchCards.Length)
        {
	        bool error=false;
			for (int i = 0; i < bench.Length; i++) {

				Dictionary<string, object> json = bench [i];
                int situation = System.Convert.ToInt32(bench[i]["situation"]);
                if (situation < 6)
                {
					LineUpCard card = benchCards [situation];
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

	public Dictionary<string, object>[] GetBenchPlayers(){

        // Six slots; any slots past the last bench card stay null.
        Dictionary<string, object>[] bench = new Dictionary<string, object>[6];

		for (int i = 0; i < benchCards.Length; i++) {

			Dictionary<string, object> json = new Dictionary<string, object>();
			json ["idTradingCard"] = benchCards [i].GetIdTradingCard ();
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
	/// Reverses RiseBench: plays the sound, scales the cards out, moves the panel down, shows the
	/// title and turns the glows off.
	/// </summary>
	private void DoHideBench(){
        AudioManager.Instance.PlayToggleBench();
		FadeScaleBench (false);
		MoveBench (true);
		ActivateTitle (true);
		carousel.EnableInteractableGlows(false);
    }

    /// <summary>
    /// Jumps to the hidden state with no tween and no sound.
    /// </summary>
    private void HideBenchImmediate()
    {
        carousel.SetElementsScaleZero();
        eMovement.HideImmediate();
        ActivateTitle(true);
        carousel.EnableInteractableGlows(false);
    }

    /// <summary>
    /// Exchanges the Player objects between the dragged card and the hovered card, then redraws
    /// both.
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
            // The panel stays open for swapCardStayTime so the swap is visible, then HideBench
            // runs through a parameterless wrapper invoked by name.
            Invoke("HideBenchAfterSwap", swapCardStayTime);

            AudioManager.Instance.PlayPlayerChange();
        }
    }
}
