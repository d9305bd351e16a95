/*
 * The "no element" option in the crest editor. Show activates it and records the crest mode it
 * belongs to, and Hide deactivates it and clears its highlight. Clicks go out through
 * OnNoElementSelected, so listeners can read Mode and call ToggleSelection.
 */
using UnityEngine;
using System;
using static Crest;

public class NoCrestElementBehaviour : MonoBehaviour
{
	#region Editor fields
	[SerializeField] private GameObject elementSelection;
	#endregion
	#region Event members
	public event Action<NoCrestElementBehaviour> OnNoElementSelected;
	#endregion
	#region Non-Editor fields
	private CreateCrestBehaviour.crest_modes mode;
	#endregion
	#region Getters/Setters
	public CreateCrestBehaviour.crest_modes Mode
	{
		get{return mode;}
		set{mode = value;}
	}
	#endregion
	#region Public Methods
	public void Show(CreateCrestBehaviour.crest_modes mode)
	{
		gameObject.SetActive(true);
		this.mode = mode;
	}

	public void ToggleSelection(bool toggle)
	{
		elementSelection.SetActive(toggle);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		ToggleSelection(false);
	}
	#endregion
	#region Event handlers
	public void OnElementClick()
	{
		if(OnNoElementSelected != null)
		{
			OnNoElementSelected(this);
		}
	}
	#endregion
}
