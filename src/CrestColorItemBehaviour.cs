/*
 * A selectable colour swatch in the crest editor, built from the "CrestColorItem" resource prefab.
 * InstantiateNew parents the instance and resets its transform, then Init looks up the colour by
 * id in the cached crest colour dictionary, tints the swatch and sets the selection marker. Clicks
 * go out through OnColorSelected, and listeners call ToggleSelection to move the marker.
 */
using UnityEngine;
using static Crest;
using System;
using UnityEngine.UI;

public class CrestColorItemBehaviour : MonoBehaviour
{
	#region Editor fields
	[SerializeField] private Image colorSprite;
	[SerializeField] private GameObject colorSelection;
	#endregion
	#region Event members
	public event Action<CrestColorItemBehaviour> OnColorSelected;
	#endregion
	#region Non-Editor Fields
	private Color myColor;
	private string myColorId;
	#endregion
	#region Getters/Setters
	public Color Color { get { return myColor; } }
	public string ColorId { get { return myColorId; } }
	#endregion
	#region Public and Init Methods
	public static CrestColorItemBehaviour InstantiateNew
		(string colorId, bool isCurrent, Transform parent)
	{
		CrestColorItemBehaviour result = null;
		// Returns null if the prefab cannot be loaded or has no CrestColorItemBehaviour component,
		// so callers must check the result.
		GameObject instanceObj = Instantiate(Resources.Load("CrestColorItem")) as GameObject;
		
		if(instanceObj != null)
		{
			instanceObj.transform.SetParent(parent);
			instanceObj.transform.localPosition = Vector3.zero;
			instanceObj.transform.localScale = Vector3.one;

			result= instanceObj.GetComponent<CrestColorItemBehaviour>();
			
			if(result != null)
			{
				result.Init(colorId, isCurrent);
			}
		}
		
		return result;
	}
	
	private void Init(string colorId,bool isCurrent)
	{
		colorSelection.SetActive(isCurrent);
		
		myColorId = colorId;
		// Throws KeyNotFoundException when colorId is not in the cached colour dictionary.
		myColor = CacheBehaviour.Instance.crestsColorDictionary.Dictionary[colorId];
		colorSprite.color = myColor;
	}

	public void ToggleSelection(bool toggle)
	{
		colorSelection.SetActive(toggle);
	}


	public void OnColorClicked()
	{
		if(OnColorSelected != null)
		{
			OnColorSelected(this);
		}
	}
	#endregion
}
