/*
 * Manages a ToggleGroup and its list of toggles. Awake fills unassigned fields from the same
 * GameObject, AddToggle appends switched-off, non-interactive copies of a template, and
 * ActivateToggle switches one on by index.
 */
using System;

using System.Collections.Generic;
using GameSparks.Core;

using UnityEngine;
using UnityEngine.UI;

public class ToggleGroupBehaviour : MonoBehaviour 
{
	[SerializeField] private ToggleGroup toggleGroup;
	[SerializeField] private List<Toggle> toggleList;
    [SerializeField] private GameObject toggleItem;

    void Awake()
    {
        if(toggleGroup == null)
        {
            toggleGroup = GetComponent<ToggleGroup>();

            // Without a ToggleGroup on this object, the component throws during Awake.
            if (toggleGroup == null)
                throw new NullReferenceException("toggleGroup");
        }

        if(toggleList == null)
        {
            toggleList = new List<Toggle>(toggleGroup.ActiveToggles());

            if (toggleList == null)
                throw new NullReferenceException("toggleList");
        }
    }

	public void AddToggle()
	{
        GameObject go = Instantiate(toggleItem);
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        Toggle toggle = go.GetComponent<Toggle>();
        toggle.group = toggleGroup;
        // New toggles start off and cannot be clicked, so users cannot switch them; ActivateToggle
        // turns them on by index.
        toggle.isOn = false;
        toggle.interactable = false;

        toggleList.Add(toggle);
	}

	public void ActivateToggle(int index)
	{
		// An out-of-range index is ignored; because the toggles share the group, turning one on
		// lets the group turn the others off.
		if (index >= 0 && index < toggleList.Count)
		{
			toggleList[index].isOn = true;
		}
	}
}
