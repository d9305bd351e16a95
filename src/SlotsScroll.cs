/*
 * Scrolls a row of child elements one slot at a time, by drag or by buttons, tweening each element
 * with iTween. Awake records the children and their spacing, and Start builds empty slot
 * transforms at their positions plus numSpare extra slots to the left. A move shifts every element
 * to the neighbouring slot, and the moving flag blocks new moves until all tweens complete.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class SlotsScroll : MonoBehaviour, IBeginDragHandler, IDragHandler {
    
	private const string SLOT_PREFIX = "Slot";

    [SerializeField]
    private Transform contentHolder;

    [SerializeField]
    private Transform slotHolder;

    [SerializeField]
    private float moveTime;

    [SerializeField]
    private int elementsToDisplay;

    private SlotScrollElement[] contentList;
    private Transform[] slotList;
    private Direction_t currentDirection;
    private bool moving;
    private Vector3 prevMousePosition = Vector3.zero;
    private Hashtable moveOps;
    private int elementsToMove;
    private int numSpare;
    private float elementsDistance;
    private bool leftEdgeReached;
    private bool rightEdgeReached;

    private class SlotScrollElement {
        public SlotScrollElement(int slotPosition, Transform elementTransform) {
            SlotPosition = slotPosition;
            ElementTransform = elementTransform;
        }

        public int SlotPosition { get; set; }

        public Transform ElementTransform { get; private set; }
    }

    private enum Direction_t {
        right, left
    }

    private void Awake() {
        int contentListSize = contentHolder.childCount;
        // With 5 children and 3 displayed, numSpare is 2, so slotList holds 7 slots and child i
        // starts in slot i + 2.
        numSpare = contentListSize - elementsToDisplay;
        contentList = new SlotScrollElement[contentListSize];
        slotList = new Transform[numSpare + contentListSize];
        moveOps = new Hashtable();

        for(int i = 0; i < contentList.Length; i++) {
            contentList[i] = new SlotScrollElement(i + numSpare, contentHolder.GetChild(i));
        }

        // The spacing comes from the first two children, so at least two are required.
        elementsDistance = contentList[1].ElementTransform.localPosition.x - contentList[0].ElementTransform.localPosition.x; ;
    }

    private void Start() {
        Init();
        // The same table is reused for every MoveTo call, with only the position changed per
        // element, and iTween calls OnMovementComplete here after each element's tween.
        moveOps["easeType"] = iTween.EaseType.linear;
        moveOps["time"] = moveTime;
        moveOps["oncomplete"] = "OnMovementComplete";
        moveOps["oncompletetarget"] = gameObject;
    }

    #region IBeginDragHandler implementation

    public void OnBeginDrag(PointerEventData eventData) {
        prevMousePosition = Input.mousePosition;
    }

    #endregion

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData) {
        // prevMousePosition is set only when the drag begins, so one drag keeps moving in that
        // direction, one step each time the previous move finishes.
        if(!moving) {
            if(Input.mousePosition.x > prevMousePosition.x) {
                currentDirection = Direction_t.right;
                Move();
            } else if(Input.mousePosition.x < prevMousePosition.x) {
                currentDirection = Direction_t.left;
                Move();
            }
        }
    }

    /// <summary>
    /// These overloads pass null; the handlers never read the event data.
    /// </summary>
    public void OnBeginDrag() {
        OnBeginDrag(null);
    }

    public void OnDrag() {
        OnDrag(null);
    }

    #endregion

    /// <summary>
    /// MoveRight sets direction left, moving elements to lower slot indices; MoveLeft does the
    /// reverse.
    /// </summary>
    public void MoveRight() {
        if(!moving) {
            currentDirection = Direction_t.left;
            Move();
        }
    }

    public void MoveLeft() {
        if(!moving) {
            currentDirection = Direction_t.right;
            Move();
        }
    }

    private void Init() {
        // One slot per child, copying its local position, rotation and scale, at indices from
        // numSpare upward.
        for(int i = numSpare; i < contentList.Length + numSpare; i++) {
            Transform elementTransform = contentList[i - numSpare].ElementTransform;
            GameObject slot = new GameObject();
            slot.name = SLOT_PREFIX + i;
            slot.transform.SetParent(slotHolder);
            slot.transform.localPosition = elementTransform.localPosition;
            slot.transform.rotation = elementTransform.rotation;
            slot.transform.localScale = elementTransform.localScale;
            slotList[i] = slot.transform;
        }

        // Spare slots are built right to left, each one spacing left of the next, with z set to 0.
        for(int i = numSpare - 1; i >= 0; i--) {
            Transform nextElementTransform = slotList[i + 1];
            Vector3 elementPosition = new Vector3(nextElementTransform.localPosition.x - elementsDistance, nextElementTransform.localPosition.y, 0);
            GameObject slot = new GameObject();
            slot.name = SLOT_PREFIX + i;
            slot.transform.SetParent(slotHolder);
            slot.transform.localPosition = elementPosition;
            slot.transform.rotation = nextElementTransform.rotation;
            slot.transform.localScale = nextElementTransform.localScale;
            slotList[i] = slot.transform;
        }

        // Elements start in the rightmost slots, so rightEdgeReached starts true and, when
        // numSpare is above 0, only leftward moves work at first.
        leftEdgeReached = contentList[0].SlotPosition == 0;
        rightEdgeReached = contentList[contentList.Length - 1].SlotPosition == slotList.Length - 1;
    }

    private void Move() {
        for(int i = 0; i < contentList.Length; i++) {
            MoveElement(contentList[i]);
        }
    }

    private void MoveElement(SlotScrollElement scrollElement) {
        int nextElementNewPosition = currentDirection == Direction_t.left ? scrollElement.SlotPosition - 1 : scrollElement.SlotPosition + 1;
        Transform nextSlotTransform = null;

        // The edge flags cover the whole row, so either every element starts a tween or none does.
        if(currentDirection == Direction_t.left && !leftEdgeReached ||
          (currentDirection == Direction_t.right && !rightEdgeReached)) { 
           
            nextSlotTransform = slotList[nextElementNewPosition];
            moveOps["position"] = nextSlotTransform.position;
            moving = true;

            iTween.MoveTo(scrollElement.ElementTransform.gameObject, moveOps);
            scrollElement.SlotPosition = nextElementNewPosition;
        }
    }

    private void OnMovementComplete() {
        // The edge flags are rechecked only after the last element reports completion.
        elementsToMove++;
        if(elementsToMove == contentList.Length) {
            moving = false;
            elementsToMove = 0;

            leftEdgeReached = contentList[0].SlotPosition == 0;
            rightEdgeReached = contentList[contentList.Length - 1].SlotPosition == slotList.Length - 1;
        }
    }

}
