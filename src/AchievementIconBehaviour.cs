/*
 * Displays one achievement icon on an achieved or not-achieved background, loading its image from
 * the achievements asset bundle. InstantiateNew clones the "AchievementIcon" resource under a
 * parent and calls Show. An index other than -1 enables the button, so OnClick raises onClicked
 * with that index. Hide clears the backgrounds and image without destroying the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementIconBehaviour : MonoBehaviour {
	[SerializeField]
	private	GameObject			achievedBackground;
	
	[SerializeField]
	private	GameObject			notAchievedBackground;
	
	[SerializeField]
	private	Image				achievementIcon;
	
	[SerializeField]
	private	Button				button;

	/// <summary>
	/// -1 means display-only: the button stays disabled.
	/// </summary>
	private	int					index; 

	public	event Action<int>	onClicked;

	public	static	AchievementIconBehaviour	InstantiateNew (bool	achieved,
																	string	spritePath,
																	Transform parent,
																	int	index = -1) {
	
		AchievementIconBehaviour	ret	= null;

		GameObject					baseObj		= Instantiate	(Resources.Load("AchievementIcon"))
														as	GameObject;
		
		if	(baseObj	!= null) {
			baseObj.transform.SetParent			(parent);
			baseObj.transform.localPosition	= Vector3.zero;
			baseObj.transform.localScale	= Vector3.one;

			ret				= baseObj.GetComponent<AchievementIconBehaviour>();

			ret.Show		(achieved, spritePath, index);
		}
		
		return		ret;
	}

	public	void									Show (bool achieved, string spritePath, int index = -1) {
		this.index						= index;
	
		// Re-enables the image in case Hide turned it off earlier.
		achievementIcon.enabled			= true;
		
		achievedBackground.SetActive	(achieved);
		notAchievedBackground.SetActive	(!achieved);
		
		Texture2D				icon	=	AssetManagerGD.Instance.GetAssetFromBundle	(
											AssetManagerGD.Instance.achievementsBundle,
																				spritePath)
														as	Texture2D;

		// There is no null check here, so a spritePath missing from the bundle throws on
		// icon.width.
		achievementIcon.sprite			= Sprite.Create (icon,
												new Rect (0, 0, icon.width, icon.height),
												Vector2.zero);

		// Grid icons get indexes 0..n-1 and become clickable, while the category detail icon calls
		// Show with the default -1 and stays disabled.
		button.enabled					= index != -1; 
	}

	public	void	Hide() {
		achievedBackground.SetActive		(false);
		notAchievedBackground.SetActive		(false);
		achievementIcon.enabled				= false;
	}

// EVENTS
	public				void	OnClick() {
		if	(onClicked != null) {
			onClicked(index);
		}
	}
}
