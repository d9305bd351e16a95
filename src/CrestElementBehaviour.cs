/*
 * A selectable crest element tile, built from the "CrestElement" resource prefab, that shows one
 * or more crest layers as sprites. Both InstantiateNew overloads parent the instance, reset its
 * transform and call the matching Init. Init loads each element's texture from the crests asset
 * bundle, wraps it in a sprite, and keeps the elements and sprites for later use. Clicks go out
 * through OnElementSelected, and listeners move the highlight with ToggleSelection.
 */
using UnityEngine;
using static Crest;
using System.Collections.Generic;
using System;
using VoxelBusters.Utility;
using UnityEngine.UI;

public class CrestElementBehaviour : MonoBehaviour
{
	#region Editor fields
	[SerializeField] private GameObject elementSelection;
	[SerializeField] private List<Image> elementImages;
	#endregion
	#region Event members
	public event Action<CrestElementBehaviour> OnElementSelected;
	#endregion
	#region Public Members And Init Methods

	#region Non-Editor fields
	/// <summary>
	/// Holds the elements shown by this tile, in the same order as cachedSprites.
	/// </summary>
	private List<CrestElement> myElements;
	private List<Sprite> cachedSprites;
	#endregion

	#region Getters
	public List<CrestElement> MyElements { get { return myElements; } }
	public List<Sprite> CachedSprites { get { return cachedSprites; } }
	#endregion
	public static CrestElementBehaviour InstantiateNew
		(List<CrestElement> elements, Transform parent, bool isCurrent = false)
	{
		CrestElementBehaviour result = null;
		GameObject instanceObj = Instantiate(Resources.Load("CrestElement")) as GameObject;
		
		if(instanceObj != null)
		{
			instanceObj.transform.SetParent(parent);
			instanceObj.transform.localPosition = Vector3.zero;
			instanceObj.transform.localScale = Vector3.one;

			result= instanceObj.GetComponent<CrestElementBehaviour>();
			
			if(result != null)
			{
				result.Init(elements, isCurrent);
			}
		}
		
		return result;
	}
	
	private void Init(List<CrestElement> elements, bool isCurrent)
	{
		myElements = elements;
		cachedSprites = new List<Sprite>();
		// Element i is drawn into elementImages[i], so the list passed in must not be longer than
		// the images assigned in the editor.
		for (int i = 0; i < elements.Count; i++) 
		{
			CrestElement element = elements[i];
			Texture2D tex = AssetManagerGD.Instance.GetAssetFromBundle(
				AssetManagerGD.Instance.crestsBundle,element.Sprite) as Texture2D;

			// The rect covers the whole texture, and a pivot of Vector2.zero anchors the sprite at
			// its bottom-left corner.
			Sprite sprite = Sprite.Create(tex,
			                               new Rect(0,0,tex.width,tex.height),
			                               Vector2.zero);
			elementImages[i].sprite = sprite;
			CachedSprites.Add(sprite);
		}
		elementSelection.SetActive(isCurrent);
	}

    public static CrestElementBehaviour InstantiateNew
        (CrestElement element, Transform parent, bool isCurrent = false)
    {
		CrestElementBehaviour result = null;
		GameObject instanceObj = Instantiate(Resources.Load("CrestElement")) as GameObject;
		
		if(instanceObj != null)
		{
			instanceObj.transform.SetParent(parent);
			instanceObj.transform.localPosition = Vector3.zero;
			instanceObj.transform.localScale = Vector3.one;

			result= instanceObj.GetComponent<CrestElementBehaviour>();
			
			if(result != null)
			{
				result.Init(element, isCurrent);
			}
		}
		
		return result;
    }

    private void Init(CrestElement element, bool isCurrent)
    {
		myElements = new List<CrestElement>();
        myElements.Add(element);

		Texture2D tex = AssetManagerGD.Instance.GetAssetFromBundle(
		AssetManagerGD.Instance.crestsBundle,element.Sprite) as Texture2D;
		Sprite sprite = Sprite.Create(tex,
		                              new Rect(0,0,tex.width,tex.height),
		                              Vector2.zero);
		elementImages[0].sprite = sprite;
		cachedSprites = new List<Sprite>();
		cachedSprites.Add(sprite);
		elementSelection.SetActive(isCurrent);
		// The single-element layout uses only the first image and hides the second and third, so
		// the prefab needs at least three images.
		elementImages[1].enabled = false;
		elementImages[2].enabled = false;
    }

    public void ToggleSelection(bool toggle)
	{
		elementSelection.SetActive(toggle);
	}
	
	
	public void OnElementClick()
	{
		if(OnElementSelected != null)
		{
			OnElementSelected(this);
		}
	}
	#endregion
}
