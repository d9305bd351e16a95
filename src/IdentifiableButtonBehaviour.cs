/*
 * Keeps an integer id for a button, settable in the Inspector or by code, and tints the button's
 * Image, which Awake caches from the same GameObject; ResetColor sets the tint back to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class IdentifiableButtonBehaviour : MonoBehaviour
{
    [SerializeField]
    private int buttonId;

    private Image buttonSprite;

    public int ButtonId
    {
        get { return this.buttonId; }
        set { this.buttonId = value; }
    }

    private void Awake()
    {
        this.buttonSprite = this.GetComponent<Image>();
    }

    public void ChangeColor(Color newColor)
    {
        this.buttonSprite.color = newColor;
    }

    public void ResetColor()
    {
        this.buttonSprite.color = Color.white;
    }
}
