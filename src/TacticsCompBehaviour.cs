/*
 * Lets the player pick one tactic from a list of TacticBehaviour items. It shows the selected
 * tactic's localized name, description, wins-to and loses-to texts, and reports changes through
 * OnTacticChanged. Account.Instance.Tactic is read as a 1-based index, with 0 or less falling back
 * to the first tactic.
 */
using System.Collections.Generic;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TacticsCompBehaviour : MonoBehaviour 
{
	[SerializeField] private List<TacticBehaviour> tacticsList;
	[SerializeField] private Text nameText;
	[SerializeField] private Text descriptionText;
	[SerializeField] private Text winsToText;
	[SerializeField] private Text losesToText;

	public int SelectedTactic
	{
		get;
		private set;
	}
	
	private void Start()
	{
		// For example, Tactic 3 selects tacticsList[2]. The component then hides itself until it
		// is toggled on.
		if (Account.Instance.Tactic > 0)
		{
			SelectTactic(tacticsList[Account.Instance.Tactic - 1]);
		}
		else
		{
			SelectTactic(tacticsList[0]);
		}
		
		Hide();
	}
	
	public void OnSelectTactic(BaseEventData data)
	{
		TacticBehaviour tactic = data.selectedObject.GetComponentInParent<TacticBehaviour>();
		SelectTactic(tactic);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ResetTactic()
	{
		// Restores the saved tactic's visuals and texts without changing SelectedTactic or raising
		// OnTacticChanged.
		int index = Account.Instance.Tactic > 0 ? Account.Instance.Tactic - 1 : 0;
		TacticBehaviour tactic = tacticsList[index];
		tactic.Select();
		DeselectOtherTactics(tactic);
		SetTacticInfo(tactic);
	}

	public void OnToggleChange(bool value)
	{
		if (value)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	private void SelectTactic(TacticBehaviour tactic)
	{
		// A null tactic or an already selected one is ignored, so selecting the current tactic
		// again raises no event.
		if (tactic != null && !tactic.Selected)
		{
			SelectedTactic = tactic.id;
			tactic.Select();
			DeselectOtherTactics(tactic);
			SetTacticInfo(tactic);

			if (OnTacticChanged != null)
			{
				OnTacticChanged(tactic.id);
			}
		}
	}

	private void DeselectOtherTactics(TacticBehaviour tactic)
	{
		foreach (TacticBehaviour t in tacticsList)
		{
            if (!ReferenceEquals(tactic, t))
            {
                t.Deselect();
            }
        }
    }

    private void SetTacticInfo(TacticBehaviour tactic)
    {
	    nameText.text = Localization.Instance.Get(tactic.tacticName, Localization.StringModifier.TO_UPPER);
        descriptionText.text = Localization.Instance.Get(tactic.description);
	    winsToText.text = Localization.Instance.Get(tactic.winsTo, Localization.StringModifier.TO_UPPER);
	    losesToText.text = Localization.Instance.Get(tactic.losesTo, Localization.StringModifier.TO_UPPER);
    }

    public event System.Action<int> OnTacticChanged;
}
