/*
 * Moves one carousel element between slots and reports when the pointer enters or leaves it. Move
 * either jumps and reports completion at once with true, or starts an iTween and keeps the target
 * position pending until OnMovementComplete raises the event with false and then commits it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;

public class CarouselElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public event Action<bool> onMovementComplete;
    public event Action<bool, Transform> onPointerInteraction;

    private Hashtable moveOps;
    private Transform spareCardsSlot;

    /// <summary>
    /// Slot index in the carousel, or -1 while the element sits in the spares.
    /// </summary>
    private int carouselPosition = -1;
    private int posStore = -1;

    private float moveTime;
    public float MoveTime {
        get { return moveTime; }
        set { moveTime = value; }
    }

    public Transform SpareCardsSlot {
        set { spareCardsSlot = value; }
        get { return spareCardsSlot; }
    }

    public int CarouselPosition {
        get { return carouselPosition; }
        set { carouselPosition = value; }
    }

    void Awake()
    {
        moveOps = new Hashtable();
    }

    void Start()
    {
        moveOps["easeType"] = iTween.EaseType.linear;
        // The time is copied into the tween options once, so a MoveTime set after Start does not
        // change later tweens.
        moveOps["time"] = moveTime;
        moveOps["oncomplete"] = "OnMovementComplete";
    }

    public void Move(Transform to, int newPos, bool inmediate, bool teleport = false)
    {
        moveOps["position"] = to.position;
        if (inmediate) {
            transform.position = to.position;
            carouselPosition = newPos;
            if (onMovementComplete != null) onMovementComplete(true);
        } else {
            iTween.MoveTo(this.gameObject, moveOps);
            // An element that passes an end is recorded at position 0 until it is moved to the
            // spares.
            posStore = teleport ? 0 : newPos;
        }
    }

    void OnMovementComplete()
    {
        // Handlers run before the pending position is committed, so they still see the old
        // position.
        if (onMovementComplete != null) onMovementComplete(false);
        carouselPosition = posStore;
        posStore = -1;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(onPointerInteraction != null) onPointerInteraction(true, transform);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (onPointerInteraction != null) onPointerInteraction(false, transform);
    }
}
