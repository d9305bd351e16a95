/*
 * Creates and fills one achievement-group button from the "AchievementCategoryButton" resource,
 * showing the group's icon and its upper-cased localized name. The index given to InstantiateNew
 * is stored on the button component and sent back through OnClick when OnButtonClick runs, so
 * listeners learn which group was chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public	class	AchievementGroupItemBehaviour			: MonoBehaviour {
// EVENTS
	public event Action<int>		OnClick;

	[SerializeField]
	private					Image							iconBackground;
	
	[SerializeField]
	private					Text							groupName;

	[SerializeField]
	private					IdentifiableButtonBehaviour		buttonId;


	private					Transform						mParent;

	private					bool							mIsVisible;

// PROPERTIES
	private					string							GroupIcon {
		set {
			Texture2D	icon			= AssetManagerGD.Instance.GetAssetFromBundle
													(AssetManagerGD.Instance.achievementsBundle,
																			value)	as	Texture2D;
			
			// When the bundle has no such texture, the prefab's existing sprite is kept.
			if	(icon	!= null) {
				iconBackground.sprite	= Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), Vector2.zero);
			}
		}
	}
	
	private					string							Name {
		set {
			groupName.text	= Localization.Instance.Get(value, Localization.StringModifier.TO_UPPER, new string[0]);
		}
	}

// FACTORY METHOD
	public	static	AchievementGroupItemBehaviour	InstantiateNew (AchievementGroup groupData,
																	int index,
																	Transform	parent) {
	
		AchievementGroupItemBehaviour	ret	= null;
			
		GameObject				baseObj		= Instantiate(Resources.Load("AchievementCategoryButton"))
															as	GameObject;
		
		if	(baseObj != null) {
			// SetParent keeps the world transform, so local position and scale are reset
			// afterwards to place the button at the parent's origin at unit scale.
			baseObj.transform.SetParent			(parent);
			baseObj.transform.localPosition	= Vector3.zero;
			baseObj.transform.localScale		= Vector3.one;
				
			ret 								= baseObj.GetComponent<AchievementGroupItemBehaviour>();
			
			ret.Init							(groupData, index);
		}
		
		// Stays null when the instantiated object is not a GameObject.
		return		ret;
	}

// EVENTS
	public			void					OnButtonClick() {
		if	(OnClick	!= null) {
			// Sends the index stored by Init rather than a reference to the group.
			OnClick(buttonId.ButtonId);
		}
	}

//	INTERNAL METHODS
	private			void					Init (AchievementGroup groupData, int index) {
		GroupIcon			= groupData.Icon;
		
		Name				= groupData.Name;

		buttonId.ButtonId	= index;
	}
}
