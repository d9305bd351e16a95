/*
 * Collapses two lineup lists and later grows them back. Start records each content's height and
 * gives every element an equal share as its minHeight, then shrinks both contents to zero height.
 * Resize tweens both back to their recorded heights.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LineUpAnimationBehaviour : MonoBehaviour 
{
    private float mInitialHomeHeight;
    private float mInitialAwayHeight;

    [SerializeField]
    private RectTransform homeContent;
    [SerializeField]
    private List<LayoutElement> homeElements;

    [SerializeField]
    private RectTransform awayContent;
    [SerializeField]
    private List<LayoutElement> awayElements;

    void Start()
    {
        mInitialHomeHeight = homeContent.rect.height;

        // For example, a height of 330 with 11 elements gives each element a minHeight of 30.
        float elementHeight = mInitialHomeHeight / homeElements.Count;

        foreach(LayoutElement current in homeElements)
        {
            current.minHeight = elementHeight;
        }

        mInitialAwayHeight = awayContent.rect.height;

        elementHeight = mInitialAwayHeight / awayElements.Count;

        foreach(LayoutElement current in awayElements)
        {
            current.minHeight = elementHeight;
        }

        homeContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        awayContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
    }

    public void Resize()
    {
        // Both tweens run for half a second on this object. iTween passes each value to the method
        // named in "onupdate", so OnUpdateHome and OnUpdateAway must keep these names.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", mInitialHomeHeight, "time", 0.5f, "onupdate", "OnUpdateHome"));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", mInitialAwayHeight, "time", 0.5f, "onupdate", "OnUpdateAway"));
    }

    void OnUpdateHome(float value)
    {
        homeContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, value);
    }

    void OnUpdateAway(float value)
    {
        awayContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, value);
    }
}
