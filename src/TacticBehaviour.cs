/*
 * Shows a tactic's localized name and enlarges its card while it is selected. Awake localizes the
 * name and records the layout element's starting minimum size. Select scales that size by 1.2 and
 * turns on the effects object, and Deselect restores the recorded size and hides the effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class TacticBehaviour : MonoBehaviour
{
    
    public int id;
    public string tacticName;
    public string description;
    public string longDescription;
    public string winsTo;
    public string losesTo;
    public Image icon;

    [SerializeField]
    private LayoutElement layoutElement;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private GameObject effects;

    private float mOriginalWidth, mOriginalHeight;

    public void Awake()
    {
        this.nameText.text = Localization.Instance.Get(this.tacticName);
        this.mOriginalWidth = layoutElement.minWidth;
        this.mOriginalHeight = layoutElement.minHeight;
    }

    public bool Selected { get; private set; }

    public void Select()
    {
        if (!Selected)
        {
            Selected = true;
            // The Selected check keeps repeated Select calls from compounding the growth: a
            // minimum width of 100 becomes 120 once, not 144.
            layoutElement.minWidth *= 1.2f;
            layoutElement.minHeight *= 1.2f;

            effects.SetActive(true);
        }
    }

    public void Deselect()
    {
        if (Selected)
        {
            Selected = false;
            layoutElement.minWidth = mOriginalWidth;
            layoutElement.minHeight = mOriginalHeight;

            effects.SetActive(false);
        }
    }
}
