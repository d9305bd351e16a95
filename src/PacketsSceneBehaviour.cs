/*
 * Runs the envelope-opening scene. It fetches the packets the backend returns and lays them out as
 * a scrolling carousel of three visible slots, with the rest parked off-screen. Clicking the
 * selected packet opens it through the backend. Dragging picks a direction and starts iTween
 * moves. Every tween reports back to OnMovementComplete, which waits until all moves of one step
 * end, then updates the carousel and spare lists and selects the centre packet. Opening a packet
 * hides the carousel and plays the packet animation, and the player clicks its cards through
 * raycasts in Update. When that animation ends, OnOpenFinished restores the scene, slides the
 * remaining packets into the gap and hands over pending rewards; credits from clicked cards reach
 * the account after the coin animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Packets scene behaviour.
/// It Handles all the logic for the packets scene.
/// </summary>
public class PacketsSceneBehaviour : MonoBehaviour
{
    /// <summary>
    /// The index of the selected element in the slotsContent.
    /// </summary>
    private const int SELECTED_INDEX = 1;
    /// <summary>
    /// The number of packets elements displayed at a time.
    /// </summary>
    private const int NUM_ELEMENTS_DISPLAYED = 3;
    /// <summary>
    /// The number of cards that has one packet (always 5).
    /// </summary>
    private const int CARDS_PER_PACKET = 5;

    /// <summary>
    /// Localization keys used with Localization.Instance.Get; NUM_PACKETS_KEY is passed the packet
    /// count and an "s" suffix when there is more than one packet, NO_PACKETS_KEY only the count.
    /// </summary>
    private const string NUM_PACKETS_KEY = "num_packets_key";
    private const string NO_PACKETS_KEY = "no_packets_key";
    private const string OPEN_ENVELOPE_ERROR_TITLE_KEY = "open_envelope_error_title";
    private const string OPEN_ENVELOPE_ERROR_MSG_KEY = "open_envelope_error_msg";
    /// <summary>
    /// Each created packet object is named this prefix plus its index in the loaded list, e.g.
    /// Packet0, Packet1.
    /// </summary>
    private const string PACKET_PREFIX = "Packet";

    /// <summary>
    /// Parent at which packets outside the carousel are parked, at local position zero, until they
    /// are teleported back in.
    /// </summary>
    [SerializeField]
    private Transform spareElementsSlot;
    /// <summary>
    /// Its children, in hierarchy order, become slotList; index 0 and the last index are the entry
    /// and exit points for teleported packets, while indices 1 to 3 hold the visible packets, with
    /// index 2 as the selected centre.
    /// </summary>
    [SerializeField]
    private Transform slotsContent;
    [SerializeField]
    private Transform packetsParent;
    [SerializeField]
    private Material[] backMaterials;
    /// <summary>
    /// Indexed by the packet's Type cast to int, so it needs one material per type value.
    /// </summary>
    [SerializeField]
    private Material[] packetMaterials;
    [SerializeField]
    private VisualCardPlayer renderPlayerCard;
    [SerializeField]
    private VisualCardEquipment renderEquipCard;
    [SerializeField]
    private Text title;
    /// <summary>
    /// Duration in seconds of every carousel move and rotation tween.
    /// </summary>
    [SerializeField]
    private float moveTime;
    /// <summary>
    /// Hidden together with the carousel and title while a packet is being opened, and shown again
    /// when it finishes or when the open request fails.
    /// </summary>
    [SerializeField]
    private GameObject dragPanel;
    [SerializeField]
    private GameObject clickPanel;
    [SerializeField]
    private GameObject leftArrow;
    [SerializeField]
    private GameObject rightArrow;
    [SerializeField]
    private MenusButtonBehaviour menusBtn;
    [SerializeField]
    private Button helpBtn;
    [SerializeField]
    private TutorialManager tutorial;
    [SerializeField]
    private CoinsAnimationBehaviour coinsAnimator;
    [SerializeField]
    private EscudosIncrementAnimationBehaviour escudosIncrementAnimator;
    [SerializeField]
    private Animator newCardAnimator;
    [SerializeField]
    private AnimationClip newCardAnimationClip;

    private Vector3 lastPos;
    private Vector3 prevMousePosition;
    /// <summary>
    /// True while at least one move tween is running; it blocks dragging, card raycasts and packet
    /// clicks.
    /// </summary>
    private bool moving;
    /// <summary>
    /// Number of tweens started by the current step; numMovFinished counts the ones already done,
    /// and OnMovementComplete finalises the step when it reaches this value, then zeroes both.
    /// </summary>
    private int elementsToMove;
    /// <summary>
    /// Shared iTween option table filled in Start; Move overwrites its position and
    /// oncompleteparams before each tween so OnMovementComplete gets the element and target slot.
    /// </summary>
    private Hashtable moveOps;
    private Transform elementToTeleport;
    /// <summary>
    /// Direction of the current step; it decides which end spare packets come in from and where a
    /// leaving packet is stored.
    /// </summary>
    private Direction_t currentDirection;
    private PacketBehaviour selectedPacket;
    /// <summary>
    /// Packets currently in or entering the visible carousel, kept in ascending CarouselPosition
    /// order.
    /// </summary>
    private List<PacketBehaviour> carouselBehaviourList;
    /// <summary>
    /// Packets parked at spareElementsSlot with CarouselPosition -1, taken from and returned to
    /// opposite ends depending on direction.
    /// </summary>
    private List<PacketBehaviour> spareBehaviourList;
    /// <summary>
    /// Carousel packets followed by spare packets as laid out by SortElements; the selected
    /// packet's index here is the envelope index sent to OpenPacket, and opened packets are removed
    /// from it.
    /// </summary>
    private List<PacketBehaviour> controlList;
    /// <summary>
    /// Cards of the envelope being opened, looked up by each clicked card's Index.
    /// </summary>
    private List<AbstractCard> currentPacketList;
    /// <summary>
    /// The single packet that leaves the carousel in the current step; it is moved to the spare
    /// list once all tweens finish.
    /// </summary>
    private PacketBehaviour elementToRemove;
    private List<Transform> slotList;
    private int numMovFinished;
    /// <summary>
    /// Set by OnElementRemoved so that the next finished step destroys the opened packet.
    /// </summary>
    private bool shifting;
    /// <summary>
    /// Set while an OpenPacket request is pending so further clicks are ignored until its callback
    /// runs.
    /// </summary>
    private bool openingEnvelope;
    private List<Packet> packetsList;
    private List<object> rewardsPending;
    /// <summary>
    /// Lets the forced tutorial index be overridden only once in this scene.
    /// </summary>
    private bool tutorialOverriden;
    /// <summary>
    /// Card behaviours whose OnCardClicked was subscribed in OpenCard; unsubscribed and cleared in
    /// OnOpenFinished.
    /// </summary>
    private List<PacketCardBehaviour> unsuscribeCardList;
    /// <summary>
    /// Card credits per card slot of the opened envelope, filled for player cards and reset after
    /// each opening; one slot per card of a packet.
    /// </summary>
    private int[] cardCreditsPerCard;
    /// <summary>
    /// Credits of the last clicked card, added to the account when the coin animation ends.
    /// </summary>
    private int currentCardCredits;
    /// <summary>
    /// Last card transform that started the new-card animation, so hitting the same card again does
    /// not restart it.
    /// </summary>
    private Transform cardClicked;

    /// <summary>
    /// Sets the title text.
    /// </summary>
    /// <value>The tittle text.</value>
    public string Title
    {
        set
        {
            title.text = value;
        }
    }

    void Awake()
    {
        // Collections and handlers are set up here, before Start sends the packets request whose
        // callback fills packetsList.
        moveOps = new Hashtable();
        packetsList = new List<Packet>();
        unsuscribeCardList = new List<PacketCardBehaviour>();
        cardCreditsPerCard = new int[CARDS_PER_PACKET];
        // Both handlers are removed again in OnDestroy.
        coinsAnimator.OnCoinsAnimationFinished += OnCoinsAnimationFinished;
        Account.Instance.CardCreditsChange += CardCreditsChange;
    }

    // Use this for initialization
    void Start()
    {
        LoadingPopupBehaviour.Instance.Hide(false);
        // iTween calls OnMovementComplete on this object after each move tween, with linear easing
        // and moveTime duration; Move adds the position and parameters for each call.
        moveOps["easeType"] = iTween.EaseType.linear;
        moveOps["time"] = moveTime;
        moveOps["oncompletetarget"] = gameObject;
        moveOps["oncomplete"] = "OnMovementComplete";
        // Load and sort the packets
        BackendRequests.GetPackets(OnGetPacketsDone);
        AudioManager.Instance.InitPacketsSounds();
        escudosIncrementAnimator.SetAmount();
    }

    // Update is called once per frame
    void Update()
    {
        // Get clicks on the carousel cards.
        if (!moving && (Input.GetMouseButton(0)))
        {
            // Each frame the left button is held and no tween runs, a ray from the main camera is
            // cast at the pointer, and whatever collider it hits is handed to OpenCard as a card
            // of the opened packet.
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray,out hit))
            {
                Transform objectHit = hit.collider.transform;
                OpenCard(objectHit);
            }
        }
    }

    void OnDestroy()
    {
        // Removes the OpenFinished handler from the packets in the carousel list, then the
        // handlers added in Awake.
        if (carouselBehaviourList != null)
        {
            for (int i = 0; i < carouselBehaviourList.Count; i++)
            {
                carouselBehaviourList[i].OpenFinished -= OnOpenFinished;
            }
        }
        coinsAnimator.OnCoinsAnimationFinished -= OnCoinsAnimationFinished;
        Account.Instance.CardCreditsChange -= CardCreditsChange;
    }

    #region Public Methods

    /// <summary>
    /// Raises the begin drag event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnBeginDrag(BaseEventData eventData)
    {
        // Starting pointer position that OnDrag compares against.
        prevMousePosition = Input.mousePosition;
    }

    /// <summary>
    /// Raises the drag event.
    /// Performs the scrolling logic.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnDrag(BaseEventData eventData)
    {
        // If the packets are moving don't scroll the carousel.
        if (!moving)
        {
            // Any horizontal pointer change starts one step: a rightward drag moves packets toward
            // higher slot indices, a leftward one toward lower ones. The reference position is
            // updated on every call, so the direction follows the latest movement only.
            if (Input.mousePosition.x > prevMousePosition.x)
            {
                currentDirection = Direction_t.right;
                MoveCarousel();
            }
            else if (Input.mousePosition.x < prevMousePosition.x)
            {
                currentDirection = Direction_t.left;
                MoveCarousel();
            }

            prevMousePosition = Input.mousePosition;
        }
    }

    /// <summary>
    /// Move the specified element to the specified transform position.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <param name="to">To.</param>
    /// <param name="inmediate">If set to <c>true</c> inmediate.</param>
    public void Move(PacketBehaviour element, Transform to, int newPos, bool inmediate, bool teleport = false)
    {
        // Hide button selection
        element.UnSelect();
        // Written into the shared moveOps table; in the immediate branch it is unused and no tween
        // is counted, so OnMovementComplete is not called for that element.
        moveOps["position"] = to.position;
        if (inmediate)
        {
            element.transform.position = to.position;
            element.CarouselPosition = newPos;
        }
        else
        {
            AudioManager.Instance.PlaySwipe();
            // Each tween gets its own parameter table so its completion callback knows which
            // element finished and which slot it reached.
            Hashtable onCompleteParams = new Hashtable();
            onCompleteParams["element"] = element;
            onCompleteParams["newPos"] = newPos;
            moveOps["oncompleteparams"] = onCompleteParams;
            // Counted so OnMovementComplete can tell when the last tween of this step has
            // finished.
            elementsToMove++;
            moving = true;
            iTween.MoveTo(element.gameObject, moveOps);
        }
    }

    /// <summary>
    /// Raises the packet click event.
    /// </summary>
    public void OnPacketClick()
    {
        // Ignored while a tween runs, while a previous open request is pending, or when no packets
        // are left.
        if (!moving && !openingEnvelope && packetsList.Count > 0)
        {
            // The backend identifies the envelope by its index in controlList; if the selected
            // packet is not found, error 5 is shown instead of sending a request.
            int packetIndex = controlList.IndexOf(selectedPacket);
            if (packetIndex != -1)
            {
                openingEnvelope = true;
                BackendRequests.OpenPacket(packetIndex, (ok, result) => {
                    if (ok)
                    {
                        // force tutorial index
                        if (!Account.Instance.IsTutorialFinished && !tutorialOverriden)
                        {
                            tutorialOverriden = true;
                            // Moves the forced tutorial to index 6 at the first successful opening
                            // while the tutorial is unfinished.
                            tutorial.OverrideForcedTutorialIndex(6);
                        }
                        
                        ActiveSceneElements(false);
                        AudioManager.Instance.PlayOpenEnvelope();
                        // Reparenting the opened packet out of the just deactivated packetsParent
                        // keeps it visible while the rest of the carousel is hidden.
                        selectedPacket.transform.SetParent(transform);
                        Dictionary<string, object> results = (Dictionary<string, object>)result;
                        List<object> values = (List<object>)results["cards"];
                        currentPacketList = new List<AbstractCard>();
                        // Type 0 entries are player cards with a level and a credit amount stored
                        // by their position in the response; type 1 entries are equipment cards.
                        // Other types, or a null cache lookup, are left out of currentPacketList.
                        for (int i = 0; i < values.Count; i++)
                        {
                            Dictionary<string, object> card = (Dictionary<string, object>)values[i];
                            int type = System.Convert.ToInt32(card["type"]);
                            string id = (string)card["id"];
                            AbstractCard cardObject = null;
                            if (type == 0)
                            {
                                int cardCredits = System.Convert.ToInt32(card["cardCredits"]);
                                int level = System.Convert.ToInt32(card["level"]);
                                cardObject = CacheBehaviour.Instance.GetPlayerCard(id, level);
                                cardCreditsPerCard[i] = cardCredits;
                            }
                            else if (type == 1)
                            {
                                cardObject = CacheBehaviour.Instance.GetEquipmentCard(id);
                            }
                            if (cardObject != null)
                            {
                                currentPacketList.Add(cardObject);
                            }
                        }
                        Account.Instance.Achievements = System.Convert.ToInt32(results["achievementPoints"]);
                        // The response carries the complete remaining envelope list, so the local
                        // list is replaced rather than having one entry removed; the carousel
                        // objects are updated later in OnOpenFinished.
                        packetsList.Clear();
                        List<object> envelopes = (List<object>)results["envelopes"];
                        for (int i = 0; i < envelopes.Count; i++)
                        {
                            Dictionary<string, object> packet = (Dictionary<string, object>)envelopes[i];
                            Packet packetObj = new Packet(packet);
                            packetsList.Add(packetObj);
                        }
                        Account.Instance.HasPackets = packetsList.Count > 0;
                        // PlayOpenPacket receives the cards to show; its OpenFinished event,
                        // subscribed in SortElements, later calls OnOpenFinished.
                        selectedPacket.PlayOpenPacket(currentPacketList);
                        ActiveArrows(false);
                        // Rewards are held until OnOpenFinished so they are processed after the
                        // open animation.
                        if (results["listreward"] != null)
                        {
                            rewardsPending = (List<object>)results["listreward"];
                        }
                        menusBtn.RefreshAlerts();
                    }
                    else
                    {
                        // On failure, the warning popup's callback closes it and shows the scene
                        // elements.
                        ErrorHandler.Instance.ServerError(0, null, () => {
                            WarningPopupBehaviour.Instance.Close();
                            ActiveSceneElements(true);
                        }, ErrorHandler.auth_type.none);
                    }
                    // Reset on both outcomes so another packet can be clicked.
                    openingEnvelope = false;
                });
            }
            else
            {
                ErrorHandler.Instance.ServerError(5, null, null, ErrorHandler.auth_type.none);
            }
        }
    }

    public void ShowTutorialOnDemand()
    {
        tutorial.ShowTutorialOnDemand(TutorialScene.TutorialType_t.Packets);
    }
    #endregion Public Methods

    /// <summary>
    /// Sorts the packets and creates the carousel.
    /// </summary>
    private void SortElements()
    {
        // Filled from slotsContent children in order, so the hierarchy order of those children
        // defines the slot indices used everywhere else.
        List<Transform> packetsCreatedList = new List<Transform>();
        slotList = new List<Transform>();

        for (int i = 0; i < slotsContent.childCount; i++)
        {
            slotList.Add(slotsContent.GetChild(i));
        }

        for (int i = 0; i < packetsList.Count; i++)
        {
            Packet packetObj = packetsList[i];
            // One packet object is created per loaded envelope, in list order, with its type's
            // material and the open-finished handler attached.
            PacketBehaviour packetBehaviour = PacketBehaviour.InstantiatePacket(packetObj,
                Vector3.zero, Vector3.zero, packetsParent);
            packetBehaviour.SetPacketMaterial(packetMaterials[(int)packetObj.Type]);
            packetBehaviour.OpenFinished += OnOpenFinished;
            Transform packetTransform = packetBehaviour.transform;
            packetTransform.name = PACKET_PREFIX + i;
            packetsCreatedList.Add(packetTransform);
        }

        // Create the carousel
        carouselBehaviourList = new List<PacketBehaviour>();
        // With two or more packets, up to three fill slots 1, 2 and 3, and the second, at slot 2,
        // is selected; e.g. with five packets, packets 0 to 2 are shown and 3 and 4 become spares.
        if (packetsCreatedList.Count > 1)
        {
            for (int s = 0; s < NUM_ELEMENTS_DISPLAYED; s++)
            {
                if (packetsCreatedList.Count > 0)
                {
                    GameObject element = packetsCreatedList[0].gameObject;
                    packetsCreatedList.Remove(packetsCreatedList[0]);
                    PacketBehaviour elementBehaviour = element.GetComponent<PacketBehaviour>();
                    carouselBehaviourList.Add(elementBehaviour);
                    elementBehaviour.transform.localPosition = slotList[s + 1].localPosition;
                    elementBehaviour.transform.eulerAngles = slotList[s + 1].eulerAngles;
                    elementBehaviour.CarouselPosition = s + 1;
                    if (s == 1)
                    {
                        selectedPacket = elementBehaviour;
                        elementBehaviour.Select();
                    }
                }
            }
        }
        else if (packetsCreatedList.Count > 0)
        {
            // A single packet goes straight to the centre slot 2 and is selected.
            GameObject element = packetsCreatedList[0].gameObject;
            packetsCreatedList.Remove(packetsCreatedList[0]);
            PacketBehaviour elementBehaviour = element.GetComponent<PacketBehaviour>();
            carouselBehaviourList.Add(elementBehaviour);
            elementBehaviour.transform.localPosition = slotList[NUM_ELEMENTS_DISPLAYED - 1].localPosition;
            elementBehaviour.transform.eulerAngles = slotList[NUM_ELEMENTS_DISPLAYED - 1].eulerAngles;
            elementBehaviour.CarouselPosition = NUM_ELEMENTS_DISPLAYED - 1;
            selectedPacket = elementBehaviour;
            elementBehaviour.Select();
        }

        spareBehaviourList = new List<PacketBehaviour>();
        // Packets beyond the first three are parked at the spare slot with CarouselPosition -1, in
        // load order.
        for (int t = 0; t < packetsCreatedList.Count; t++)
        {
            Transform transf = packetsCreatedList[t];
            transf.SetParent(spareElementsSlot);
            transf.localPosition = Vector3.zero;
            GameObject element = transf.gameObject;
            PacketBehaviour elementBehaviour = element.GetComponent<PacketBehaviour>();
            spareBehaviourList.Add(elementBehaviour);
            elementBehaviour.CarouselPosition = -1;
        }

        // Update title text
        if (packetsList.Count > 0)
        {
            // An "s" is passed as a plural suffix when more than one packet exists; with zero
            // packets NO_PACKETS_KEY is used instead.
            string grammarNumberPacketsEnv = packetsList.Count > 1 ? "s" : string.Empty;
            Title = Localization.Instance.Get(NUM_PACKETS_KEY, packetsList.Count.ToString(), grammarNumberPacketsEnv);
        }
        else
        {
            Title = Localization.Instance.Get(NO_PACKETS_KEY, packetsList.Count.ToString());
        }
        // Arrows are shown only when spare packets exist, that is, when there are more packets
        // than the carousel displays.
        ActiveArrows(spareBehaviourList.Count > 0);

        // Create packets list with all the sorted packets for movement control
        controlList = new List<PacketBehaviour>();
        // At this point controlList holds the packets in the same order as packetsList, because
        // the carousel took the first ones and the spares the rest.
        controlList.AddRange(carouselBehaviourList);
        controlList.AddRange(spareBehaviourList);
    }

    /// <summary>
    /// Moves the packets of the carousel in a horizontal direction.
    /// </summary>
    private void MoveCarousel()
    {
        // Scrolling for NUM_ELEMENTS_DISPLAYED or more elements
        if (carouselBehaviourList.Count >= NUM_ELEMENTS_DISPLAYED)
        {
            // Teleport to carousel for carousel scrolling
            bool allElements = !TeleportToCarousel();
            // TeleportToCarousel returns true when a spare packet was brought in; every carousel
            // packet, the new one included, then moves one slot and the one at the far end leaves.
            // With no spares, the three packets rotate among themselves. Two packets use
            // MoveTwoElements, and one or zero packets do not scroll.
            if (!allElements)
            {
                for (int i = 0; i < carouselBehaviourList.Count; i++)
                {
                    MoveElement(carouselBehaviourList[i], false);
                }
            } // Move the whole carousel
            else
            {
                MoveElementsMax();
            }
        }
        else if (carouselBehaviourList.Count > 1)
        {
            // Scrolling for less than NUM_ELEMENTS_DISPLAYED elements
            MoveTwoElements();
        }
    }

    /// <summary>
    /// Moves an element to the carousel, depending on the direction and 
    /// the element is later on moved to the element slot
    /// </summary>
    /// <returns><c>true</c>, if a carousel element has been added, <c>false</c> otherwise.</returns>
    private bool TeleportToCarousel()
    {
        // Stays true unless there is no spare packet to bring in.
        bool carouselAllElements = true;
        if (spareBehaviourList.Count > 0)
        {
            // Select the position for the teleported element within the carousel
            Transform slot = (currentDirection == Direction_t.right) ? slotList[0] : slotList[slotList.Count - 1];
            // Get the first element of the spare packets list
            PacketBehaviour teleportedElement = GetFirstSpareElement(currentDirection);
            // Insert the element depending on the direction
            if (currentDirection == Direction_t.right)
            {
                // Scrolling right, the last spare is placed at slot 0 and inserted first with
                // position 0; scrolling left, the first spare is placed at the last slot and
                // appended with position equal to the new count, e.g. 4 when three packets were
                // shown.
                carouselBehaviourList.Insert(0, teleportedElement);
            }
            else
            {
                carouselBehaviourList.Add(teleportedElement);
            }
            // Taken back from the spare slot and placed at once, without a tween, so the following
            // MoveElement call slides it in.
            teleportedElement.transform.SetParent(packetsParent);
            teleportedElement.transform.position = slot.transform.position;
            teleportedElement.CarouselPosition = currentDirection == Direction_t.right ? 0 : carouselBehaviourList.Count;
            // Remove the packet from the spare packets list
            spareBehaviourList.Remove(teleportedElement);
        }
        else
        {
            carouselAllElements = false;
        }
        return carouselAllElements;
    }

    /// <summary>
    /// Moves one element of the carousel one slot in the current direction.
    /// Elements leaving the carousel are marked to be sent to the spare slot.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <param name="inmediate">If set to <c>true</c> inmediate.</param>
    private void MoveElement(PacketBehaviour element, bool inmediate = false)
    {
        // Example: after a right teleport, four packets sit at positions 0 to 3; each moves up
        // one, and the one going from 3 to 4 reaches the carousel count, so it leaves toward the
        // last slot. Scrolling left, the packet going from 1 to 0 leaves toward slot 0.
        int newPosition = currentDirection == Direction_t.left ? element.CarouselPosition - 1 : element.CarouselPosition + 1;
        Transform slot = null;
        bool teleport = false;
        bool leavesCarousel = (newPosition < 1 && currentDirection == Direction_t.left) ||
            (newPosition >= carouselBehaviourList.Count && currentDirection == Direction_t.right);
        if (leavesCarousel)
        {
            teleport = true;
            if (newPosition < 1)
            {
                slot = slotList[0];
            }
            else
            {
                slot = slotList[slotList.Count - 1];
            }
            // Only one packet leaves per step, so a single field holds it until OnMovementComplete
            // moves it to the spares.
            elementToRemove = element;
        }
        else
        {
            slot = slotList[newPosition];
        }
        RotateElement(element, slotList[newPosition].eulerAngles);
        Move(element, slot, newPosition, inmediate, teleport);
    }

    /// <summary>
    /// Moves NUM_ELEMENTS_DISPLAYED with the scrolling.
    /// </summary>
    private void MoveElementsMax()
    {
        // Rotates the first three packets when no spares exist. Scrolling right, positions 1, 2, 3
        // become 2, 3, 1 because a position above the count wraps to 1; scrolling left, they
        // become 3, 1, 2.
        for (int i = 0; i < NUM_ELEMENTS_DISPLAYED; i++)
        {
            PacketBehaviour packet = carouselBehaviourList[i];
            int newPosition = 0;
            if (currentDirection == Direction_t.right)
            {
                newPosition = packet.CarouselPosition + 1 > carouselBehaviourList.Count ? 1 : packet.CarouselPosition + 1;
                if (i == NUM_ELEMENTS_DISPLAYED - 1)
                {
                    carouselBehaviourList.Insert(0, packet);
                }
            }
            else
            {
                newPosition = packet.CarouselPosition - 1 < 1 ? carouselBehaviourList.Count : packet.CarouselPosition - 1;
                if (i == 0)
                {
                    carouselBehaviourList.Add(packet);
                }
            }
            Transform slot = slotList[newPosition];
            RotateElement(packet, slot.eulerAngles);
            Move(packet, slot, newPosition, false, false);
        }

        // Remove the duplicated element after the loop
        if (currentDirection == Direction_t.right)
        {
            // The list is kept in position order by adding the wrapping packet at the other end
            // during the loop and removing its old entry here: right turns [a, b, c] into [c, a,
            // b]; left turns it into [b, c, a].
            carouselBehaviourList.RemoveAt(carouselBehaviourList.Count - 1);
        }
        else
        {
            carouselBehaviourList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Moves two elements with the scrolling.
    /// </summary>
    private void MoveTwoElements()
    {
        // Two packets sit in slots 1 and 2 or in slots 2 and 3. A right drag acts only from the
        // first layout and a left drag only from the second, so each step changes which packet is
        // in the centre slot 2 and selects it.
        if ((currentDirection == Direction_t.right && carouselBehaviourList[0].CarouselPosition == 1) ||
            (currentDirection == Direction_t.left && carouselBehaviourList[0].CarouselPosition == NUM_ELEMENTS_DISPLAYED - 1))
        {

            for (int i = 0; i < carouselBehaviourList.Count; i++)
            {
                PacketBehaviour packet = carouselBehaviourList[i];
                int newPosition = 0;
                if (currentDirection == Direction_t.right)
                {
                    newPosition = packet.CarouselPosition + 1;
                }
                else
                {
                    newPosition = packet.CarouselPosition - 1;
                }
                // Position is set before the tween starts, and set again by OnMovementComplete
                // when it ends.
                packet.CarouselPosition = newPosition;

                if (newPosition == NUM_ELEMENTS_DISPLAYED - 1)
                {
                    selectedPacket = packet;
                }
                Transform slot = slotList[newPosition];
                RotateElement(packet, slot.eulerAngles);
                Move(packet, slot, newPosition, false, false);
            }
        }
    }

    /// <summary>
    /// Gets the first element of the spare list, depending on the direction
    /// </summary>
    /// <returns>The first spare element.</returns>
    /// <param name="direction">Direction.</param>
    private PacketBehaviour GetFirstSpareElement(Direction_t direction)
    {
        // Right takes the last spare and left the first, the opposite ends from where
        // OnMovementComplete stores leaving packets, so carousel and spares act as one ring: with
        // carousel [a, b, c] and spares [d, e], a right step gives [e, a, b] and spares [c, d].
        return (direction == Direction_t.right) ? spareBehaviourList[spareBehaviourList.Count - 1] :
            spareBehaviourList[0];
    }

    /// <summary>
    /// Raises the movement complete event.
    /// </summary>
    /// <param name="onCompleteParams">On complete parameters.</param>
    private void OnMovementComplete(object onCompleteParams)
    {
        // Called by iTween for each finished move tween with the table built in Move; only the
        // call that completes the last tween of the step does the bookkeeping below.
        Hashtable onCompleteParamsHash = (Hashtable)onCompleteParams;
        PacketBehaviour element = (PacketBehaviour)onCompleteParamsHash["element"];
        int newPosition = System.Convert.ToInt32(onCompleteParamsHash["newPos"]);
        element.CarouselPosition = newPosition;
        numMovFinished++;
        if (numMovFinished >= elementsToMove)
        {
            numMovFinished = 0;
            elementsToMove = 0;
            // A packet that left goes to the spare list, appended when scrolling left and inserted
            // first when scrolling right, and is parked at the spare slot.
            if (elementToRemove != null)
            {
                carouselBehaviourList.Remove(elementToRemove);
                if (currentDirection == Direction_t.left)
                {
                    spareBehaviourList.Add(elementToRemove);
                }
                else
                {
                    spareBehaviourList.Insert(0, elementToRemove);
                }
                elementToRemove.transform.SetParent(spareElementsSlot);
                elementToRemove.transform.localPosition = Vector3.zero;
            }
            elementToRemove = null;
            // Remove the selected packet
            if (shifting)
            {
                // After an opening, the opened packet stays in the lists during the slide; it is
                // removed from the carousel and control lists and destroyed only now.
                shifting = false;
                GameObject packetBehaviour = selectedPacket.gameObject;
                carouselBehaviourList.Remove(selectedPacket);
                controlList.Remove(selectedPacket);
                Destroy(packetBehaviour);
                selectedPacket = null;
            }
            // With three or more packets the second in list order, at the centre, is selected.
            // With two, the first is selected after a right step and the second after a left step,
            // which is the packet that ends in slot 2 after a MoveTwoElements step. Otherwise the
            // only packet is selected.
            if (carouselBehaviourList.Count > 2)
            {
                selectedPacket = carouselBehaviourList[1];
            }
            else if (carouselBehaviourList.Count == 2)
            {
                int posSelected = currentDirection == Direction_t.right ? 0 : 1;
                selectedPacket = carouselBehaviourList[posSelected];
            }
            else
            {
                selectedPacket = carouselBehaviourList[0];
            }
            // Move unselected each packet when its tween started, so selection is restored only
            // once the whole step is done, and input is unblocked.
            selectedPacket.Select();
            moving = false;
        }
    }

    /// <summary>
    /// Rotates the packet to the specified euler angles.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <param name="eulerAngles">Euler angles.</param>
    private void RotateElement(PacketBehaviour element, Vector3 eulerAngles)
    {
        // Runs alongside the move with the same duration but has no completion callback, so it is
        // not counted in elementsToMove.
        iTween.RotateTo(element.gameObject, eulerAngles, moveTime);
    }

    /// <summary>
    /// Rearranges the carousel after the element has been removed.
    /// </summary>
    /// <param name="element">Element.</param>
    private void OnElementRemoved(PacketBehaviour element)
    {
        // Marks the opened packet for removal in OnMovementComplete once the slide below finishes.
        shifting = true;
        int indexElementRemoved = carouselBehaviourList.IndexOf(element);
        // Example: carousel [a, b, c] with b opened and spares [d, e]; d is teleported in at
        // position 4, c moves from 3 to 2 and d from 4 to 3, then b is destroyed and c, now
        // second, is selected. Without spares only c moves, and the two-packet rule selects it.
        if (carouselBehaviourList.Count > 2)
        {
            currentDirection = Direction_t.left;
            moving = true;
            TeleportToCarousel();
            for (int i = indexElementRemoved + 1; i < carouselBehaviourList.Count; i++)
            {
                MoveElement(carouselBehaviourList[i], false);
            }
        }
        else if (carouselBehaviourList.Count > 1)
        {
            // With two packets, the remaining one moves into centre slot 2: the first packet if it
            // sits in slot 1, meaning the opened one is second, otherwise the last packet.
            PacketBehaviour selected = null;
            int selectedPosition = carouselBehaviourList[0].CarouselPosition;
            if (selectedPosition < 2)
            {
                currentDirection = Direction_t.right;
                selected = carouselBehaviourList[0];
            }
            else
            {
                currentDirection = Direction_t.left;
                selected = carouselBehaviourList[carouselBehaviourList.Count - 1];
            }
            RotateElement(selected, slotList[2].eulerAngles);
            Move(selected, slotList[2], 2, false, false);
        }
        else
        {
            // With one packet no move is started, so OnMovementComplete does not run for it. The
            // title switches to the empty text, and during the tutorial forced index 7 is shown,
            // after which the scene advances if no packets remain.
            Title = Localization.Instance.Get(NO_PACKETS_KEY, packetsList.Count.ToString());
            if (!Account.Instance.IsTutorialFinished)
            {
                tutorial.ShowTutorialForced(7, () => {
                    if(packetsList.Count == 0)
                    {
                        ScenesManagerBehaviour.Instance.GoToNextTutorialScene();    
                    }
                });
            }
        }
        // Arrows follow whether spares remain after any teleport above.
        ActiveArrows(spareBehaviourList.Count > 0);
    }

    /// <summary>
    /// Activates or deactivates the scene elements.
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    private void ActiveSceneElements(bool active)
    {
        // Hides the carousel, title and both input panels while a packet is open and shows them
        // again afterwards.
        packetsParent.gameObject.SetActive(active);
        title.gameObject.SetActive(active);
        clickPanel.SetActive(active);
        dragPanel.SetActive(active);
    }

    /// <summary>
    /// Opens the card.
    /// </summary>
    /// <param name="trans">Trans.</param>
    private void OpenCard(Transform trans)
    {
        // Get the PacketCardBehaviour
        PacketCardBehaviour cardBehaviour = trans.GetComponent<PacketCardBehaviour>();
        // Each hit adds a subscription, and the list lets OnOpenFinished remove every subscription
        // made during this opening.
        cardBehaviour.OnCardClicked += OnCardClicked;
        unsuscribeCardList.Add(cardBehaviour);
        selectedPacket.ActivateCardColliders(false, null);
        // The card behaviour's Index selects both the card data and its credit amount.
        AbstractCard card = currentPacketList[cardBehaviour.Index];
        // Render the 3D version of the card
        if (card != null && card.GetType() == typeof(PlayerCard))
        {
            renderPlayerCard.ShowCard(card, false, false);
            renderEquipCard.gameObject.SetActive(false);
            renderPlayerCard.gameObject.SetActive(true);
            int cardCredits = cardCreditsPerCard[cardBehaviour.Index];
            // For a player card with zero credits, the new-card animation plays from its start,
            // but only when the hit transform differs from the last one that played it.
            if (cardCredits == 0 && cardClicked != trans)
            {
                cardClicked = trans;
                newCardAnimator.Play(newCardAnimationClip.name, -1, 0f);
            }
        }
        else
        {
            // Any card that is not a PlayerCard, including null, goes to the equipment renderer.
            renderEquipCard.ShowCard(card, false, false);
            renderEquipCard.gameObject.SetActive(true);
            renderPlayerCard.gameObject.SetActive(false);
        }
        
        // Play the animation for the carousel card
        cardBehaviour.NextState();
    }

    private void OnCardClicked(int index)
    {
        // Credits above zero start the coin animation, whose end handler adds currentCardCredits
        // to the account; the value is stored even when it is zero.
        int cardCredits = cardCreditsPerCard[index];
        if (cardCredits > 0)
        {
            coinsAnimator.PlayCoinsAnimation();
        }
        currentCardCredits = cardCredits;
    }
    /// <summary>
    /// Callbacks when open event is finished.
    /// </summary>
    private void OnOpenFinished()
    {
        // Update title text
        string grammarNumberPacketsEnv = packetsList.Count > 1 ? "s" : string.Empty;
        // packetsList already holds the remaining envelopes from the open response, so the count
        // shown excludes the opened packet.
        Title = Localization.Instance.Get(NUM_PACKETS_KEY, packetsList.Count.ToString(), grammarNumberPacketsEnv);
        ActiveSceneElements(true);
        // The opened packet is hidden here; when OnElementRemoved starts a slide,
        // OnMovementComplete destroys it afterwards.
        selectedPacket.gameObject.SetActive(false);
        OnElementRemoved(selectedPacket);
        for (int i = 0; i < unsuscribeCardList.Count; i++)
        {
            unsuscribeCardList[i].OnCardClicked -= OnCardClicked;
        }
        unsuscribeCardList.Clear();
        // A fresh array clears the previous envelope's credits before the next opening.
        cardCreditsPerCard = new int[CARDS_PER_PACKET];
        if (rewardsPending != null)
        {
            // Rewards stored by OnPacketClick are handled once, then dropped.
            RewardsNotificationManager.Instance.CheckForRewards(rewardsPending, null);
            rewardsPending = null;
        }
    }

    /// <summary>
    /// Activates the arrows.
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    private void ActiveArrows(bool active)
    {
        rightArrow.SetActive(active);
        leftArrow.SetActive(active);
    }

    /// <summary>
    /// Raises the get packets done event.
    /// </summary>
    /// <param name="ok">If set to <c>true</c> ok.</param>
    /// <param name="result">Result.</param>
    private void OnGetPacketsDone(bool ok, object result)
    {
        // Envelopes are appended to packetsList, which is still empty here because this callback
        // answers the request sent in Start.
        if (ok)
        {
            Dictionary<string, object> results = (Dictionary<string, object>)result;
            List<object> envelopes = (List<object>)results["envelopes"];
            for (int i = 0; i < envelopes.Count; i++)
            {
                Dictionary<string, object> packet = (Dictionary<string, object>)envelopes[i];
                Packet packetObj = new Packet(packet);
                packetsList.Add(packetObj);
            }
            // Create the packets with the data received
            if (packetsList.Count > 0)
            {
                // The carousel is built only when at least one packet arrived; otherwise the lists
                // SortElements creates stay null.
                SortElements();
            }
            else
            {
                // force tutorial index
                if (!Account.Instance.IsTutorialFinished && !tutorialOverriden)
                {
                    // With no packets during an unfinished tutorial, an error popup is shown whose
                    // callback deletes the two PlayerPrefs keys and returns to the login scene.
                    tutorialOverriden = true;
                    tutorial.OverrideForcedTutorialIndex(6);
                    PredefinedWarningPopups.Instance.UnknownInfoError(() => {
                        PlayerPrefs.DeleteKey("gd_session_token");
                        PlayerPrefs.DeleteKey("position");
                        ScenesManagerBehaviour.Instance.GoToLoginScene();    
                    });
                }
            }
        }
        else
        {
            // On request failure the error callback leaves the scene, to the start scene once the
            // tutorial is finished and to the login scene otherwise.
            ErrorHandler.Instance.ServerError(0, null, () => {
                if (Account.Instance.IsTutorialFinished)
                {
                    ScenesManagerBehaviour.Instance.GoToStartScene();
                }
                else
                {
                    ScenesManagerBehaviour.Instance.GoToLoginScene();
                }
            }, ErrorHandler.auth_type.none);
        }
        // Runs after either outcome.
        OffersPopupBehaviour.Instance.CheckOfferPopup();
    }

    // Called when the coin animation is finished
    private void OnCoinsAnimationFinished()
    {
        // Shows and adds the credits of the last clicked card, then clears them so a later
        // animation does not add them twice.
        escudosIncrementAnimator.PlayEscudosIncrementAnimation(currentCardCredits);
        Account.Instance.CardCredits += currentCardCredits;
        currentCardCredits = 0;
    }

    /// <summary>
    /// The passed amount is ignored; SetAmount is called on any account credit change, including
    /// the one made in OnCoinsAnimationFinished.
    /// </summary>
    private void CardCreditsChange(int cardCredits)
    {
        escudosIncrementAnimator.SetAmount();
    }

    /// <summary>
    /// Direction_t indicates the direction where the elements move in the horizontal scrolling
    /// </summary>
    public enum Direction_t
    {
        /// <summary>
        /// Right moves packets to higher slot indices, left to lower ones.
        /// </summary>
        left,
        right
    }
}
