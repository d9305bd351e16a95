/*
 * Info popup for one tactic. It starts hidden, and Show fills the localized name, description and
 * icon from a TacticBehaviour, plays a sound and activates the popup; each activation scrolls the
 * text back to the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class TacticInfoPopupBehaviour : MonoBehaviour 
{
    [SerializeField] private Text nameText;
	[SerializeField] private Text nameText2;
	[SerializeField] private Text descriptionText;
	[SerializeField] private Image icon;
	[SerializeField] private ScrollRect scroll;

	private void Awake()
	{
        Hide();
	}

    private void OnEnable()
    {
		// A value of 1 is the top of a ScrollRect.
		scroll.verticalNormalizedPosition = 1f;
	}

    public string Name
    {
        set
        {
	        // The name is localized once and written upper-cased into both name labels.
	        string aux = Localization.Instance.Get(value);
            nameText.text = aux.ToUpper();
            nameText2.text = aux.ToUpper();
        }
    }

    public string Description
    {
        set { descriptionText.text = Localization.Instance.Get(value); }
    }
    
    public Image Icon
    {
        // Copies only the sprite of the given Image, not the Image itself.
        set { icon.sprite = value.sprite; }
    }
    
    public void Show(TacticBehaviour tactic)
    {
		AudioManager.Instance.PlayOpenInfoPopup();
    	
        Name = tactic.tacticName;
        Description = tactic.longDescription;
        Icon = tactic.icon;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
