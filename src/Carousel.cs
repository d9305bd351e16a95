/*
 * Shows up to five elements in slots and keeps the rest in a spare slot, rotating them in and out
 * as a ring. Awake wraps the children and splits them into shown and spare lists, and Start places
 * the shown ones and hands the lists to the transformer. While elements move, the transformer
 * rescales and fades them every frame. A horizontal drag moves every shown element one slot;
 * lifting a card shifts its right-hand neighbours left, and releasing it shifts them back. Each
 * element's movement callback is counted, and only the last one commits list changes and clears
 * the moving flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class Carousel : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    /// <summary>
    /// Direction of one shift step: right raises every position by one and pulls a spare in at the
    /// left end; left lowers every position and pulls one in at the right end.
    /// </summary>
    private enum Carousel_direction_t
    {
        right, left
    }

    /// <summary>
    /// Raised by the DraggedElement setter with the new value, including null when a lifted element
    /// is released.
    /// </summary>
    public event Action<CarouselDragableElement> OnCardDrag;

    /// <summary>
    /// The first this many children are shown and the rest become spares; dragging is activated
    /// only when there are more elements than this in total.
    /// </summary>
    private const int NUM_ELEMENTS_DISPLAYED = 5;

    /// <summary>
    /// World-unit margins used by MoveCarouselOnDrag. The right one is negative because it is
    /// compared against the threshold minus the pointer x.
    /// </summary>
    private const float DRAG_THRESHOLD_RIGHT = -30f;
    private const float DRAG_THRESHOLD_LEFT = 10f;

    [SerializeField] private Transform carouselContent;

    [SerializeField] private Transform spareElementsSlot;

    [SerializeField] private Transform slotsContent;

    /// <summary>
    /// Per-position flags, indexed by carousel position minus one, that decide which shown elements
    /// may be lifted out and which slot glows light up.
    /// </summary>
    [SerializeField] private bool[] interactableSlots;
    [SerializeField] private Transform draggedElementSlot;
    [SerializeField] private bool isCalledUpBench;

    /// <summary>
    /// Shown elements ordered by position after FillCarousel. During a shift the list briefly holds
    /// one extra element brought in from the spares.
    /// </summary>
    private List<CarouselElement> carouselElements;
    /// <summary>
    /// Used as a deque: a left shift takes from the front and returns the leaving element to the
    /// back, and a right shift does the reverse, so the ring order is kept.
    /// </summary>
    private List<CarouselElement> spareElements;

    /// <summary>
    /// Children of slotsContent in order, indexed directly by carousel position; index 0 and the
    /// last index are the slots where elements enter and leave.
    /// </summary>
    private List<Transform> slotList;

    /// <summary>
    /// List index of the lifted element, or -1 when none; its right-hand neighbours are the ones
    /// shifted on lift and release.
    /// </summary>
    private int indexDragged = -1;
    [SerializeField] private float moveTime = 0.3f;
    private CarouselDragableElement draggedElement;
    private CarouselElementsTransformer transformer;
    /// <summary>
    /// Counts movement callbacks in the current shift and is compared with elementsToMove, which
    /// MoveElement callers raise once per element.
    /// </summary>
    private int numMovFinished;
    private bool moving;

    /// <summary>
    /// Element that passed an end during the current shift; it moves to the spares only after every
    /// movement has finished.
    /// </summary>
    private CarouselElement elementToRemove;

    private Carousel_direction_t currentDirection;

    private Vector3 prevMousePosition = Vector3.zero;

    private int elementsToMove;

    /// <summary>
    /// Set when a release arrives mid-shift, so that OnElementMovementComplete replays the release
    /// afterwards.
    /// </summary>
    private bool shiftPending;
    private bool scaling;

    /// <summary>
    /// Slots for the initial elements in list order (the first goes to slot 3, then 2, 4, 1, 5);
    /// the glow loop uses the same order.
    /// </summary>
    private int[] carouselFillOrder = { 3, 2, 4, 1, 5 };

    private bool draggingActivated;
    private Transform elementCursorOver;

    private float zDistance;

    public float MoveTime {
        get { return moveTime; }
    }

    public CarouselDragableElement DraggedElement {
        get { return draggedElement; }
        // A non-null value stops the transformer rescaling that element. Null leaves the ignored
        // element in place; OnBeginDrag clears it instead.
        set {
            draggedElement = value;
            if (value != null) {
                transformer.IgnoreElement = value.transform;
            }
            if (OnCardDrag != null) OnCardDrag(value);
        }
    }

    public bool DraggingActivated {
        get { return draggingActivated; }
    }

    public bool Moving {
        get { return moving; }
    }

    public bool Scaling {
        get { return scaling; }
        set { scaling = value; }
    }

    public Transform DraggedElementSlot {
        get { return draggedElementSlot; }
    }

    public Transform ElementCursorOver {
        get { return elementCursorOver; }
        set { elementCursorOver = value; }
    }

    void Awake()
    {
        List<Transform> allElements = new List<Transform>();
        transformer = GetComponent<CarouselElementsTransformer>();
        for (int i = 0; i < carouselContent.childCount; i++) {
            allElements.Add(carouselContent.GetChild(i));
        }

        transformer.onScaleComplete += OnTransformerScaleComplete;
        SortElements(allElements);
    }

    void Start()
    {
        FillCarousel();
        transformer.Init(this, slotList, carouselElements, spareElementsSlot);
        // Without spares there is nothing to rotate in, so dragging stays off and move time drops
        // to zero.
        draggingActivated = carouselElements.Count + spareElements.Count > NUM_ELEMENTS_DISPLAYED;
        moveTime = draggingActivated ? moveTime : 0f;
        for (int i = 0; i < carouselElements.Count; i++) {
            carouselElements[i].MoveTime = moveTime;
        }

        for (int i = 0; i < spareElements.Count; i++) {
            spareElements[i].MoveTime = moveTime;
        }

        zDistance = Vector3.Distance(transform.position, Camera.main.transform.position);

        interactableSlotGlows = slotsContent.GetComponentsInChildren<UnityEngine.UI.Image>();
        EnableInteractableGlows(false);
    }

    void OnDestroy()
    {
        for (int i = 0; i < carouselElements.Count; i++) {
            carouselElements[i].onMovementComplete -= OnElementMovementComplete;
            carouselElements[i].onPointerInteraction -= OnPointerOverElement;
        }
        for (int i = 0; i < spareElements.Count; i++) {
            spareElements[i].onMovementComplete -= OnElementMovementComplete;
            spareElements[i].onPointerInteraction -= OnPointerOverElement;
        }
        transformer.onScaleComplete -= OnTransformerScaleComplete;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Clearing the ignored element lets a previously lifted card be rescaled again by
        // scrolling.
        if (draggingActivated) {
            prevMousePosition = Input.mousePosition;
            transformer.IgnoreElement = null;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // While idle, each drag event starts at most one shift, with the direction taken from the
        // pointer's x change since the last event; later events are dropped until the shift
        // completes.
        if (draggingActivated && !moving && !scaling) {
            if (Input.mousePosition.x > prevMousePosition.x) {
                currentDirection = Carousel_direction_t.right;
                MoveCarousel();
            } else if (Input.mousePosition.x < prevMousePosition.x) {
                currentDirection = Carousel_direction_t.left;
                MoveCarousel();
            }
            prevMousePosition = Input.mousePosition;
        }
    }

    public void OnElementDragged(CarouselDragableElement dElement)
    {
        DraggedElement = dElement;
        if (draggingActivated && draggedElement != null) {
            CarouselElement dragged = draggedElement.GetComponent<CarouselElement>();
            indexDragged = carouselElements.IndexOf(dragged);
            int indexFirstShifting = indexDragged + 1;

            // A spare enters at the right end and every element after the lifted one moves one
            // position left to close the gap, while the lifted element keeps its list index.
            currentDirection = Carousel_direction_t.left;
            moving = true;

            TeleportToCarousel();
            EnableInteractableGlows(false);

            for (int i = indexFirstShifting; i < carouselElements.Count; i++) {
                elementsToMove++;
                MoveElement(carouselElements[i]);
            }
        }
    }

    public void OnElementReleased()
    {
        if (draggingActivated) {
            // The lift shift is still running, so the release waits for OnElementMovementComplete.
            if (moving) {
                shiftPending = true;
            } else if (draggedElement != null) {
                int indexFirstShifting = indexDragged + 1;
                // Reverses the lift shift: the same neighbours move one position right, and the
                // last of them passes the end and goes back to the front of the spares.
                currentDirection = Carousel_direction_t.right;
                moving = true;

                EnableInteractableGlows(false);

                // With either bench down, the elements jump instead of tweening.
                bool isBenchDown = CalledUpManager.Instance.IsBenchDown || BenchManager.Instance.IsBenchDown;
                for (int i = indexFirstShifting; i < carouselElements.Count; i++) {
                    elementsToMove++;
                    MoveElement(carouselElements[i], isBenchDown);
                }

                indexDragged = -1;
                DraggedElement = null;
            }
        }
    }

    public bool IsDraggable(Transform eTransform)
    {
        bool dragable = false;

        int pos = eTransform.GetComponent<CarouselElement>().CarouselPosition;
        // Positions start at 1, so position 1 reads flag 0.
        dragable = interactableSlots[pos - 1];

        return dragable;
    }

    public Transform GetSlot(Transform element)
    {
        int index = element.GetComponent<CarouselElement>().CarouselPosition;
        // The position is used unshifted here, because slot 0 is the left entry slot.
        return slotList[index];
    }

    public void SetElementsScaleZero()
    {
        transformer.SetElementsScaleZero();
    }

    public void SetElementsScaleTween(bool fadeIn, float time)
    {
        // With nothing lifted, dragging stays off until the transformer's scale tween completes;
        // OnTransformerScaleComplete turns it back on only after a fade-in.
        if (draggedElement == null) {
            draggingActivated = false;
        }
        transformer.SetElementsScaleTween(fadeIn, time, draggedElement != null ? draggedElement.transform : null);
    }

    public void SetScalesInit()
    {
        transformer.SetScalesInit();
    }

    public void EnableDragging(bool enable)
    {
        draggingActivated = enable;
    }

    public bool IsBenchDown()
    {
        bool isBenchDown = false;
        if (isCalledUpBench) {
            isBenchDown = CalledUpManager.Instance.IsBenchDown;
        } else {
            isBenchDown = BenchManager.Instance.IsBenchDown;
        }
        return isBenchDown;
    }

    #region PRIVATE_METHODS
    public void MoveCarouselOnDrag()
    {
        // With ReferencePos.x 0 and AlphaLerpDistance 100, a pointer at x -120 gives -100 - (-120)
        // = 20 > 10 and shifts right. A pointer at x 140 gives 100 - 140 = -40 < -30 and shifts
        // left.
        if (spareElements.Count > 0) {
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, zDistance));
            float checkLeftThres = transformer.ReferencePos.x - transformer.AlphaLerpDistance;
            float checkRightThres = transformer.ReferencePos.x + transformer.AlphaLerpDistance;

            if (checkLeftThres - pos.x > DRAG_THRESHOLD_LEFT) {
                currentDirection = Carousel_direction_t.right;
                MoveCarousel();
            } else if (checkRightThres - pos.x < DRAG_THRESHOLD_RIGHT) {
                currentDirection = Carousel_direction_t.left;
                MoveCarousel();
            }
        }
    }

    public Transform PointerOverElement()
    {
        Transform over = null;
        if (elementCursorOver != null) {
            int pos = elementCursorOver.GetComponent<CarouselElement>().CarouselPosition - 1;
            // Returns the hovered element only when its zero-based flag index is above zero,
            // inside the flag array and set; otherwise it returns null.
            if (pos > 0 && pos < interactableSlots.Length && interactableSlots[pos]) {
                over = elementCursorOver;
            }
        }
        return over;
    }

    private UnityEngine.UI.Image[] interactableSlotGlows;

    public void EnableInteractableGlows(bool enable)
    {
        // Walks the glows in fill order, so there can be no more glow images than fill-order
        // entries. Each glow is indexed by position minus one.
        for (int i = 0; i < interactableSlotGlows.Length; i++) {
            int pos = carouselFillOrder[i] - 1;
            // Disabling clears every visited glow. Enabling lights only flagged slots and leaves
            // the others unchanged.
            if (!enable || (enable && interactableSlots[pos])) {
                interactableSlotGlows[pos].enabled = enable;
            }
        }
    }

    private void SortElements(List<Transform> allElements)
    {
        #region CAROUSEL_ELEMENTS
        carouselElements = new List<CarouselElement>();
        for (int i = 0; i < NUM_ELEMENTS_DISPLAYED; i++) {
            // Takes children from the front, so the first five in hierarchy order are shown.
            if (allElements.Count > 0) {
                GameObject elGO = allElements[0].gameObject;
                allElements.Remove(allElements[0]);

                CarouselElement element = elGO.AddComponent<CarouselElement>();
                carouselElements.Add(element);
                element.onMovementComplete += OnElementMovementComplete;
                element.onPointerInteraction += OnPointerOverElement;
                element.SpareCardsSlot = spareElementsSlot;
                elGO.AddComponent<CarouselDragableElement>();
            }
        }
        #endregion
        #region SPARE_ELEMENTS
        spareElements = new List<CarouselElement>();
        for (int i = 0; i < allElements.Count; i++) {
            Transform elTrans = allElements[i];
            elTrans.SetParent(spareElementsSlot);
            elTrans.localPosition = Vector3.zero;
            GameObject elGO = elTrans.gameObject;

            CarouselElement element = elGO.AddComponent<CarouselElement>();
            elGO.AddComponent<CarouselDragableElement>();
            spareElements.Add(element);
            element.onMovementComplete += OnElementMovementComplete;
            element.onPointerInteraction += OnPointerOverElement;

            // Position -1 marks an element as not shown.
            element.CarouselPosition = -1;
            element.SpareCardsSlot = spareElementsSlot;
        }
        #endregion
        #region SLOTS
        slotList = new List<Transform>();
        for (int i = 0; i < slotsContent.childCount; i++) {
            slotList.Add(slotsContent.GetChild(i));
        }
        #endregion
    }

    void FillCarousel()
    {
        CarouselElement[] orderedList = new CarouselElement[carouselElements.Count];
        for (int i = 0; i < carouselElements.Count; i++) {
            // Element 0 goes to slot 3 and is stored at orderedList[2], so the list ends up sorted
            // by position 1..5.
            int index = carouselFillOrder[i];
            Transform newTrans = slotList[index].transform;
            carouselElements[i].transform.position = newTrans.position;
            carouselElements[i].CarouselPosition = index;
            orderedList[index - 1] = carouselElements[i];
        }
        carouselElements.Clear();
        for (int i = 0; i < orderedList.Length; i++) {
            carouselElements.Add(orderedList[i]);
        }
    }

    void MoveCarousel()
    {
        // With no spares, a shift is not started at all.
        if (spareElements.Count > 0) {
            TeleportToCarousel();
            for (int i = 0; i < carouselElements.Count; i++) {
                elementsToMove++;
                MoveElement(carouselElements[i]);
            }
            EnableInteractableGlows(false);
            moving = true;
        }
    }

    void Update()
    {
        if (moving) {
            // Scales and alphas are recomputed every frame from positions only while a shift is
            // running.
            transformer.SetTransforms(carouselElements);
        }
    }

    void MoveElement(CarouselElement element, bool inmediate = false)
    {
        // For example, an element at position 1 moving left gets 0 and passes the left end. With
        // six elements listed, one at position 5 moving right gets 6 and passes the right end.
        int nextPos = currentDirection == Carousel_direction_t.left ? element.CarouselPosition - 1 : element.CarouselPosition + 1;
        Transform next = null;
        bool teleport = false;

        bool noMorePositions = nextPos < 1 && currentDirection == Carousel_direction_t.left ||
                               nextPos >= carouselElements.Count && currentDirection == Carousel_direction_t.right;

        if (noMorePositions && slotList.Count > 0) {
            teleport = true;
            if (nextPos < 1) {
                next = slotList[0];
            } else {
                next = slotList[slotList.Count - 1];
            }
            // Only the outermost element in the move direction can pass an end, so one field holds
            // it.
            elementToRemove = element;
        } else if (nextPos < slotList.Count) {
            next = slotList[nextPos];
        }

        element.Move(next, nextPos, inmediate, teleport);
    }

    void OnElementMovementComplete(bool inmediate)
    {
        numMovFinished++;
        // Only the last callback of the shift commits list changes; the earlier ones only count.
        if (numMovFinished == elementsToMove) {
            numMovFinished = 0;
            elementsToMove = 0;
            moving = false;
            if (elementToRemove != null) {
                carouselElements.Remove(elementToRemove);
                if (currentDirection == Carousel_direction_t.left) {
                    spareElements.Add(elementToRemove);
                } else {
                    // The leaving element goes to the spare end that GetFirstSpareElement reads
                    // for the opposite direction, so reversing a shift brings the same element
                    // back.
                    spareElements.Insert(0, elementToRemove);
                }
                elementToRemove.transform.SetParent(spareElementsSlot);
                elementToRemove.transform.localPosition = Vector3.zero;
            }
            transformer.UpdateElementList(carouselElements);
            // Glows return only after a full rotation that pushed an element out, not after an
            // instant move or while scaling.
            if (!IsBenchDown() && !scaling && elementToRemove != null && !inmediate) {
                EnableInteractableGlows(true);
            }
            elementToRemove = null;
            if (shiftPending) {
                shiftPending = false;
                OnElementReleased();
            }
        }
    }

    private void TeleportToCarousel()
    {
        // TeleportToCarousel must run before the move loop so that the newcomer is in the list and
        // moves with the others.
        Transform next = currentDirection == Carousel_direction_t.right ? slotList[0] : slotList[slotList.Count - 1];
        CarouselElement spareEl = GetFirstSpareElement(currentDirection);
        if (spareEl != null) {
            if (currentDirection == Carousel_direction_t.right) {
                carouselElements.Insert(0, spareEl);
            } else {
                carouselElements.Add(spareEl);
            }

            spareEl.transform.SetParent(carouselContent);
            spareEl.transform.position = next.transform.position;
            // A right entry gets position 0, which the shift raises to 1. A left entry gets the
            // new count, for example 6, which the shift lowers to 5.
            spareEl.CarouselPosition = (currentDirection == Carousel_direction_t.right) ? 0 : carouselElements.Count;
            spareElements.Remove(spareEl);
        }
    }

    private CarouselElement GetFirstSpareElement(Carousel_direction_t direction)
    {
        CarouselElement firstSpare = null;
        if (spareElements.Count > 0) {
            firstSpare = direction == Carousel_direction_t.right ? spareElements[spareElements.Count - 1] : spareElements[0];
        }
        return firstSpare;
    }

    private void ScaleDragged(Transform dragged)
    {
        iTween.ScaleTo(dragged.gameObject, Vector3.one, 0.3f);
    }

    private void OnTransformerScaleComplete(bool fadedOut)
    {
        if (draggedElement == null) {
            // Reacts only when nothing is lifted: a finished fade-out keeps dragging off, and a
            // finished fade-in turns it on.
            draggingActivated = !fadedOut;
        }
    }

    private void OnPointerOverElement(bool isEntering, Transform element)
    {
        elementCursorOver = isEntering ? element : null;
    }
    #endregion //PRIVATE_METHODS
}
