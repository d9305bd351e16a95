/*
 * Lets a UI image be dragged with the pointer and snaps it back to its starting position when
 * released. Start records that position and the image's distance from the main camera. Each drag
 * frame maps the mouse onto a plane at that distance and keeps the image's own z.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnergyDrinkDragBehaviour : MonoBehaviour, IBeginDragHandler, 
    IDragHandler, IEndDragHandler
{
    private float mZDistance;
    private Vector3 mPosition;
    private Image mImage;

    #region MONOBEHAVIOUR_METHODS

    void Awake()
    {
        mImage = GetComponent<Image>();
    }

    void Start()
    {
        // Measured once in Start, so moving the camera later changes where the drag plane sits.
        mZDistance = Vector3.Distance(transform.position, Camera.main.transform.position);
        mPosition = transform.position;
    }
    #endregion

    #region IBEGINDRAGHANDLER_IMPLEMENTATION

    public void OnBeginDrag(PointerEventData eventData)
    {
        // While dragging, the image stops catching raycasts, so drop targets underneath it can
        // receive the pointer.
        mImage.raycastTarget = false;
    }
    #endregion

    #region IDRAGHANDLER_IMPLEMENTATION

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, mZDistance));
        transform.position = new Vector3(mousePosition.x, mousePosition.y, transform.position.z);
    }
    #endregion

    #region IENDDRAGHANDLER_IMPLEMENTATION

    public void OnEndDrag(PointerEventData eventData)
    {
        mImage.raycastTarget = true;
        // Always returns to the position captured in Start, wherever the image was dropped.
        transform.position = mPosition;
    }
    #endregion
}
