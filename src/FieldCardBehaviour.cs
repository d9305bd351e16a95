using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Drag handler on a child of a lineup card; it moves the parent card transform, not itself.
/// </summary>
public class FieldCardBehaviour : MonoBehaviour, IBeginDragHandler,
    IDragHandler, IEndDragHandler
{
    private Vector3 initPosition;
    private Transform tempParent, initParent, cardTransform;
    private FieldSlotBehaviour mySlot;
    private CanvasGroup cGroup;
    private float zDistance;

    public FieldSlotBehaviour MySlot
    {
        get { return mySlot; }
        set { mySlot = value; }
    }

    #region MONOBEHAVIOUR_METHODS

    void Awake()
    {
        // The card root is the parent, and it is what gets reparented and moved.
        cardTransform = this.transform.parent;
        cGroup = GetComponentInParent<CanvasGroup>();
    }

    void Start()
    {
        tempParent = LineupManager.Instance.transform;
        zDistance = Vector3.Distance(cardTransform.position, Camera.main.transform.position);
    }
    #endregion

    #region IBEGINDRAGHANDLER_IMPLEMENTATION

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Set first because the LineupManager.CDraggedBehaviour reads below depend on the card
        // being dragged.
        LineupManager.Instance.CardDragged = cardTransform.gameObject;

        // Save init parent and position, and set temporal parent
        initParent = cardTransform.parent;
        // While dragged the card hangs under LineupManager; drop targets reparent it, so a parent
        // still equal to tempParent at drag end means no drop happened.
        cardTransform.SetParent(tempParent);
        // Cards sit at their slot's local origin, so zero is restored rather than the world
        // position held before the drag.
        initPosition = Vector3.zero;

        // This is to disable the raycast in card, so the raycast under the card can be detected
        cGroup.blocksRaycasts = false;

        // Hide benches
        BenchManager.Instance.ShowBench(false);
        CalledUpManager.Instance.ShowBench(false);

        // Activate possible modifiers
        bool injured = LineupManager.Instance.CDraggedBehaviour.MyPlayer.Condition.Injured > 0;
        bool sanctioned = LineupManager.Instance.CDraggedBehaviour.MyPlayer.Condition.NumSanctioned > 0;
        // Misplaced is always passed as false while dragging; only injured and suspended markers
        // are shown.
        LineupManager.Instance.CDraggedBehaviour.ActivateModifiers(injured, sanctioned, false);
    }
    #endregion

    #region IDRAGHANDLER_IMPLEMENTATION

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, zDistance));
        cardTransform.position = new Vector3(mousePosition.x, mousePosition.y, cardTransform.position.z);
    }
    #endregion

    #region IENDDRAGHANDLER_IMPLEMENTATION

    public void OnEndDrag(PointerEventData eventData)
    {
        // If not putted in a field slot, reset to initial position
        if (cardTransform.parent == tempParent)
        {
            cardTransform.SetParent(initParent);
            cardTransform.localPosition = initPosition;
            FieldManager.Instance.DisableSelection();
            // Returned cards scale up from zero, giving the same pop-in as a swap.
            this.transform.parent.localScale = Vector3.zero;
            iTween.ScaleTo(this.transform.parent.gameObject, Vector3.one, BenchManager.Instance.scaleTime);
        }

        // Else, already putted. The selection and tempParent has been disabled by the OnDrop function

        // Enable raycast again
        cGroup.blocksRaycasts = true;

        // Nulify card dragged
        LineupManager.Instance.CardDragged = null;
    }
    #endregion
}
