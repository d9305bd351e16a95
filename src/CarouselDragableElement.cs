/*
 * Lets a carousel element act either as a scroll handle or as a card to lift out. Each drag is
 * classified once as horizontal or vertical from the pointer's movement since it began. A
 * horizontal drag is forwarded to the parent Carousel. A vertical drag on an interactable slot
 * makes the element follow the pointer and tells the carousel to close the gap. On release the
 * element returns to its slot, the carousel reopens the gap, and the element regrows from zero
 * scale unless a bench is down.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class CarouselDragableElement : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Extra pixels the vertical movement must exceed the horizontal movement by before a drag
    /// counts as vertical.
    /// </summary>
    private const float VERTICAL_DRAG_THRESHOLD = 10f;

    private Vector3 initMousePosition = Vector3.zero;

    private float scaleTime = 0.3f;

    private Transform initParent;
    private Transform initPositionTrans;
    private bool hMovementDetected;
    private bool vMovementDetected;

    private Carousel myCarousel;
    private Hashtable scaleOps;

    private bool draggable;

    private CanvasGroup cGroup;

    private float zDistance;

    void Awake()
    {
        // Needs a Carousel in a parent and a CanvasGroup on this object.
        myCarousel = GetComponentInParent<Carousel>();
        scaleOps = new Hashtable();
        cGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        scaleOps["time"] = scaleTime;
        scaleOps["easetype"] = iTween.EaseType.linear;
        // iTween calls this method by name on the tweened object, so renaming OnScaleComplete
        // breaks the callback.
        scaleOps["oncomplete"] = "OnScaleComplete";

        zDistance = Vector3.Distance(transform.position, Camera.main.transform.position);
    }

    #region DRAG_METHODS
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (myCarousel.DraggingActivated && !myCarousel.Moving && !myCarousel.Scaling) {
            initMousePosition = Input.mousePosition;
            myCarousel.OnBeginDrag(eventData);
            cGroup.alpha = 1f;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (myCarousel.DraggingActivated) {
            bool carouselRearrangding = myCarousel.Moving || myCarousel.Scaling;
            // We'll recieve the drag call when CanvasGroup.blockRaycast is false, even if other CarouselElements aren't
            if (!carouselRearrangding || (carouselRearrangding && myCarousel.DraggedElement != null)) {
                #region MOVEMENT

                // The axis is decided once per drag. With dx 5, dy 12 it stays undecided because 5
                // is not below 2; at dy 20 it becomes vertical because 5 is below 10.
                if (!hMovementDetected && !vMovementDetected) {
                    float horizMov = Mathf.Abs(Input.mousePosition.x - initMousePosition.x);
                    float vertMov = Mathf.Abs(Input.mousePosition.y - initMousePosition.y);
                    if (horizMov > vertMov) {
                        hMovementDetected = true;
                    } else if (horizMov < vertMov - VERTICAL_DRAG_THRESHOLD) {
                        vMovementDetected = true;
                    }
                }

                if (vMovementDetected) {
                    bool canDrag = myCarousel.IsDraggable(transform);

                    if (!draggable && canDrag) {
                        draggable = true;
                        // With raycasts blocked off, pointer events reach whatever lies under the
                        // dragged card.
                        cGroup.blocksRaycasts = false;
                        initParent = transform.parent;
                        initPositionTrans = myCarousel.GetSlot(transform);
                    }
                    if (draggable) {
                        Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, zDistance));
                        // Only x and y follow the pointer; the element keeps its own z.
                        transform.position = new Vector3(mousePos.x, mousePos.y, transform.position.z);                        

                        // The carousel is told only on the first lifting frame, and the element is
                        // moved under the dragged slot.
                        if (myCarousel.DraggedElement == null) {
                            myCarousel.OnElementDragged(this);
                            transform.SetParent(myCarousel.DraggedElementSlot);
                        }
                    }
                } else if (hMovementDetected) {
                    // Horizontal drag: try to scroll carousel
                    myCarousel.OnDrag(eventData);
                }
                #endregion //MOVEMENT
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (myCarousel.DraggingActivated) {
            if (vMovementDetected && draggable) {
                if (!CalledUpManager.Instance.IsBenchDown && !BenchManager.Instance.IsBenchDown) {
                    scaleOps["scale"] = transform.localScale;
                    transform.localScale = Vector3.zero;
                    myCarousel.Scaling = true;
                    // The regrow is delayed by the carousel's move time, so it starts once the gap
                    // has reopened. Invoke finds ScaleEffect by name.
                    Invoke("ScaleEffect", myCarousel.MoveTime);
                } else {
                    transform.localScale = Vector3.zero;
                }
                transform.SetParent(initParent);
                myCarousel.OnElementReleased();
                // The position is set after OnElementReleased, so the element sits on its
                // remembered slot while its neighbours tween back.
                transform.position = initPositionTrans.position;
                draggable = false;
                cGroup.blocksRaycasts = true;
            }
            // Axis flags are reset on every end, even when nothing was lifted.
            vMovementDetected = false;
            hMovementDetected = false;
        }
    }
    #endregion //DRAG_METHODS

    private void ScaleEffect()
    {
        iTween.ScaleTo(this.gameObject, scaleOps);
    }

    /// <summary>
    /// Runs when the regrow tween finishes; it re-lights the glows and lets the carousel accept
    /// drags again.
    /// </summary>
    private void OnScaleComplete()
    {
        myCarousel.EnableInteractableGlows(true);
        myCarousel.Scaling = false;
    }
}
