/*
 * Runs a looping carousel of offers that slides sideways. AddOffers creates one item and one
 * toggle for each offer. When there are two or more, it wraps the list with a clone of the last
 * offer at the front and a clone of the first at the back. Timed automatic steps and drags call
 * Move, which slides the grid. OnMoveComplete then jumps from a clone to its real offer, and
 * mIsMoving blocks new moves until then.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class OffersCompBehaviour : MonoBehaviour
{
    [SerializeField] private RectTransform offersGrid;
    [SerializeField] private ToggleGroupBehaviour toggles;
    [SerializeField] private float offerShowTime = 2;
    [SerializeField] private float offerChangeTime = 1;
    [SerializeField] private float dragThreshold = 20;
    /// <summary>
    /// Item transforms in slide order. After wrapping, the first and last entries are clones, so n
    /// offers give n + 2 entries.
    /// </summary>
    private List<RectTransform> mOffers = new List<RectTransform>();   
    private int mCurrentOffer;
    /// <summary>
    /// Set by Move and cleared in OnMoveComplete. Drags and automatic steps are ignored while it is
    /// set.
    /// </summary>
    private bool mIsMoving;

    private enum Direction
    {
        LEFT,
        RIGHT
    };
    
    IEnumerator Start()
    {
        yield return null;
    }

    public IEnumerator AddOffers(List<OfferItem> offerList)
    {
        OfferItemBehaviour firstOffer = null;
        OfferItemBehaviour lastOffer = null;
        for (int i = 0; i < offerList.Count; i++)
        {
            var offer = AddOffer(offerList[i]);
            if (offer != null)
            {
                if (firstOffer == null)
                {
                    firstOffer = offer;
                }                

                lastOffer = offer;
                mOffers.Add(offer.GetComponent<RectTransform>());
                toggles.AddToggle();
            }
        }

        // A single offer gets no clones, no initial move and no automatic stepping.
        if (mOffers.Count > 1)
        {
            if (firstOffer != null)
            {
                var offertClone = firstOffer.Clone();
                mOffers.Add(offertClone.GetComponent<RectTransform>());
            }

            if (lastOffer != null)
            {
                var offertClone = lastOffer.Clone();
                var rectTrans = offertClone.GetComponent<RectTransform>();
                rectTrans.SetSiblingIndex(0);
                mOffers.Insert(0, rectTrans);
            }

            // Waits one frame before Move reads the items' positions.
            yield return null;

            // Jumps from the leading clone at index 0 to the first real offer at index 1.
            Move(Direction.RIGHT, true);

            float totalTime = offerShowTime + offerChangeTime;
            if(mOffers.Count > 1)
            {
                // The first step comes after offerShowTime, then one every show plus change time,
                // so each offer rests offerShowTime after its slide.
                InvokeRepeating("MoveAuto", offerShowTime, totalTime);
            }
        }
    }
    
    public void OnDrag(BaseEventData data)
    {
        PointerEventData ped = data as PointerEventData;
        if (ped != null && !mIsMoving && ped.dragging)
        {            
            float deltaX = ped.delta.x;
            // A leftward drag (negative delta) advances to the next offer and a rightward drag
            // goes back, each only if an entry exists that way.
            if (deltaX < -dragThreshold && mCurrentOffer < mOffers.Count - 1)
            {
                Move(Direction.RIGHT);
            }
            else if (deltaX > dragThreshold && mCurrentOffer > 0)
            {
                Move(Direction.LEFT);
            }
        }
    }

    private void MoveAuto()
    {
        if (!mIsMoving)
        {
            Move(Direction.RIGHT);
        }
    }

    private void Move(Direction direction, bool inmediate = false)
    {
        if (mOffers.Count > 1)
        {
            mIsMoving = true;

            // The grid shifts by the gap between the current and target items, so the target lands
            // where the current one stood. For example, a target 300 units to the right moves the
            // grid by -300.
            var firstOffPosX = mOffers[mCurrentOffer].position.x;

            mCurrentOffer = (direction == Direction.LEFT) ? mCurrentOffer - 1 : mCurrentOffer + 1;

            var lastOffPosX = mOffers[mCurrentOffer].position.x;
            var diffOffsets = firstOffPosX - lastOffPosX;
            Vector3 newPos = new Vector3(offersGrid.position.x + diffOffsets, offersGrid.position.y, offersGrid.position.z);

            if (inmediate)
            {
                SetActiveToggle();
                MoveInmediate(newPos, () => OnMoveComplete());
            }
            else
            {
                SetActiveToggle();
                // When the tween ends, iTween calls OnMoveComplete on this object by name.
                iTween.MoveTo(offersGrid.gameObject, iTween.Hash("x", newPos.x, "time", offerChangeTime, "oncompletetarget", gameObject, "oncomplete", "OnMoveComplete"));
            }
        }
    }

    private void MoveInmediate(Vector3 newPos, System.Action onDone)
    {
        offersGrid.position = newPos;

        if (onDone != null)
        {
            onDone();
        }
    }

    private void OnMoveComplete()
    {
        RepositionCarousel();
        mIsMoving = false;
    }

    private void RepositionCarousel()
    {
        // Landing on a clone shifts the grid at once to the matching real offer: index 0 becomes
        // Count - 2 and the last index becomes 1. With three offers, [copy of 3, 1, 2, 3, copy of
        // 1], reaching index 4 jumps to index 1.
        if (mCurrentOffer == 0 || mCurrentOffer == mOffers.Count - 1)
        {
            var firstOffPosX = mOffers[mCurrentOffer].position.x;

            if (mCurrentOffer == 0)
            {
                mCurrentOffer = mOffers.Count - 2;
            }
            else if (mCurrentOffer == mOffers.Count - 1)
            {
                mCurrentOffer = 1;
            }

            var lastOffPosX = mOffers[mCurrentOffer].position.x;
            var diffOffsets = firstOffPosX - lastOffPosX;

            Vector3 newPos = new Vector3(offersGrid.position.x + diffOffsets, offersGrid.position.y, offersGrid.position.z);
            offersGrid.position = newPos;
        }
    }

    private void SetActiveToggle()
    {
        int toggleActive;
        // Entry i uses toggle i - 1, and each clone uses its original's toggle. With five entries,
        // index 0 gives toggle 2 and index 4 gives toggle 0.
        if (mCurrentOffer == 0)
        {
            toggleActive = mOffers.Count - 3;
        }
        else if (mCurrentOffer == mOffers.Count - 1)
        {
            toggleActive = 0;
        }
        else
        {
            toggleActive = mCurrentOffer - 1;
        }

        toggles.ActivateToggle(toggleActive);
    }
        
    private OfferItemBehaviour AddOffer(OfferItem item)
    {
        var offerItem = OfferItemBehaviour.InstantiateNew(item, offersGrid);

        return offerItem;
    }
}
