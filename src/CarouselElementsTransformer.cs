/*
 * Sets each shown element's scale and transparency from its horizontal position relative to the
 * slots, and runs the scale tweens that hide or reveal the carousel. Init must be called first: it
 * caches slot positions, the first element's scale and the CanvasGroup of every element, spares
 * included. While the carousel moves, SetTransforms refreshes the element list and recomputes
 * scale and alpha. SetScalesInit snapshots resting scales, which SetElementsScaleTween later
 * tweens back to.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CarouselElementsTransformer : MonoBehaviour
{
    public event Action<bool> onScaleComplete;
    /// <summary>
    /// Slot index whose position counts as the centre: full scale there, shrinking toward slot 0.
    /// </summary>
    private const int REFERENCE_ELEMENT_INDEX = 3;

    [SerializeField] private float minScaleFactor = 0.625f;

    private List<Transform> elementsList;
    private List<Transform> slotList;
    private Transform ignoreElement;
    private Dictionary<Transform, CanvasGroup> elementsCGroups;
    private float refDistanceX;
    private Vector3 referencePos;
    private Vector3 initScale;
    private Vector3[] initScales;

    /// <summary>
    /// Spacing between slots 0 and 1, used as the fade ramp width at each end.
    /// </summary>
    private float alphaLerpDistance;

    private Hashtable scaleOps;
    private bool isFadingOut;

    public Transform IgnoreElement {
        get { return ignoreElement; }
        set { ignoreElement = value; }
    }

    public Vector3 ReferencePos {
        get { return referencePos; }
    }

    public float AlphaLerpDistance {
        get { return alphaLerpDistance; }
    }

    public void Init(Carousel myCarousel, List<Transform> slotList, List<CarouselElement> elements, Transform spareList)
    {
        elementsList = new List<Transform>();
        elementsCGroups = new Dictionary<Transform, CanvasGroup>();
        this.slotList = slotList;
        for (int i = 0; i < elements.Count; i++) {
            elementsList.Add(elements[i].transform);
            elementsCGroups.Add(elementsList[i], elementsList[i].GetComponent<CanvasGroup>());
        }
        for (int i = 0; i < spareList.childCount; i++) {
            Transform child = spareList.GetChild(i);
            // Spares are registered too, so an element rotated in later still has a CanvasGroup
            // entry for SetAlphas.
            elementsCGroups.Add(child, child.GetComponent<CanvasGroup>());
        }
        // Every element's scale is derived from this one base scale.
        initScale = elementsList[0].transform.localScale;
        referencePos = slotList[REFERENCE_ELEMENT_INDEX].position;
        refDistanceX = Mathf.Abs(slotList[0].position.x - referencePos.x);

        alphaLerpDistance = Mathf.Abs(slotList[0].position.x - slotList[1].position.x);

        scaleOps = new Hashtable();
        scaleOps["easetype"] = iTween.EaseType.linear;
        scaleOps["oncomplete"] = "OnScaleComplete";
        scaleOps["oncompletetarget"] = this.gameObject;
    }

    public void SetScalesInit()
    {
        SetScales(null);
        // The snapshots are stored by list index, so they match only while the list order is
        // unchanged.
        initScales = new Vector3[elementsList.Count];
        for (int i = 0; i < elementsList.Count; i++) {
            initScales[i] = elementsList[i].localScale;
        }
    }

    public void SetTransforms(List<CarouselElement> updatedElementList)
    {
        SetScales(updatedElementList);
        SetAlphas();
    }

    public void SetElementsScaleZero()
    {
        for (int i = 0; i < elementsList.Count; i++) {
            elementsList[i].localScale = Vector3.zero;
        }
    }

    public void SetElementsScaleTween(bool fadeIn, float time, Transform but)
    {
        scaleOps["time"] = time;
        isFadingOut = !fadeIn;
        bool isFirstElOpened = false;
        for (int i = 0; i < initScales.Length; i++) {
            // The excluded element is left alone, and when it is found the last element is tweened
            // again to the last snapshot.
            if (elementsList[i] != but) {
                if (fadeIn) {
                    scaleOps["scale"] = initScales[i];
                } else {
                    scaleOps["scale"] = Vector3.zero;
                }
                iTween.ScaleTo(elementsList[i].gameObject, scaleOps);
            } else {
                isFirstElOpened = true;
            }
        }

        if (isFirstElOpened) {
            if (fadeIn) {
                scaleOps["scale"] = initScales[initScales.Length - 1];
            } else {
                scaleOps["scale"] = Vector3.zero;
            }
            iTween.ScaleTo(elementsList[elementsList.Count - 1].gameObject, scaleOps);
        }
    }

    public void UpdateElementList(List<CarouselElement> updatedElementList)
    {
        elementsList.Clear();
        for (int i = 0; i < updatedElementList.Count; i++) {
            elementsList.Add(updatedElementList[i].transform);
        }
    }

    private void SetScales(List<CarouselElement> updatedElementList = null)
    {
        // Called with a list during shifts, so the cached list follows elements added or removed
        // mid-shift.
        if (updatedElementList != null) UpdateElementList(updatedElementList);
        for (int i = 0; i < elementsList.Count; i++) {
            Transform element = elementsList[i];
            if (element != ignoreElement) {
                // With refDistanceX 300, an element 150 units from the reference gets t 0.5, so
                // its scale is 1 + (0.625 - 1) * 0.5 = 0.8125 times the initial scale.
                float x = Mathf.Abs(referencePos.x - element.position.x);
                float t = Mathf.InverseLerp(0f, refDistanceX, x);
                float lerp = Mathf.Lerp(1f, minScaleFactor, t);
                element.transform.localScale = lerp * initScale;
            }
        }
    }

    private void SetAlphas()
    {
        for (int i = 0; i < elementsList.Count; i++) {
            Transform element = elementsList[i];
            float xPos = element.position.x;
            float leftDistance = Mathf.Abs(slotList[0].position.x - xPos);
            float diff = slotList[slotList.Count - 1].position.x - xPos;
            float rightDistance = Mathf.Abs(diff);
            float alpha = 0f;

            // Anything right of the last slot is hidden.
            if (diff < 0) {
                alpha = 0f;
            } else if (leftDistance > alphaLerpDistance && rightDistance > alphaLerpDistance) {
                alpha = 1f;
            } else if (leftDistance <= alphaLerpDistance) {
                float lerp = Mathf.InverseLerp(0f, alphaLerpDistance, leftDistance);

                // Near either end, alpha ramps with distance but snaps to 0 below 0.2 and to 1
                // above 0.9. With a spacing of 100, an element 50 units from slot 0 gets 0.5 and
                // one 95 units away gets 1.
                alpha = lerp < 0.2f ? 0f : lerp;
                alpha = lerp > 0.9f ? 1f : alpha;
            } else if (rightDistance <= alphaLerpDistance) {
                float lerp = Mathf.InverseLerp(0f, alphaLerpDistance, rightDistance);

                alpha = lerp < 0.2f ? 0f : lerp;
                alpha = lerp > 0.9f ? 1f : alpha;
            }
            elementsCGroups[element].alpha = alpha;
        }
    }

    /// <summary>
    /// Reports whether the last started tween was a fade-out. It is raised once per tweened element.
    /// </summary>
    private void OnScaleComplete()
    {
        bool fadeOut = isFadingOut;

        if (onScaleComplete != null) onScaleComplete(fadeOut);
    }
}
