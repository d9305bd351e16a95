/*
 * Shows one achievement category as a header, a grid of achievement icons and a detail area for
 * the selected achievement. The header holds the group's icon, name, completed count and points.
 * Show fills the header, stores the progress dictionary, selects the first achievement and builds
 * the grid. Each grid icon raises its index, and OnAchievementClicked maps that index back into
 * achievementList to change the detail area. Hide unsubscribes from the icons and destroys them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementCategoryInfoBehaviour : MonoBehaviour {
	[SerializeField]
	private	Text								categoryProgress;

	[SerializeField]
	private	Text								categoryPoints;

	[SerializeField]
	private	Image								categoryIcon;


	[SerializeField]
	private	Text								categoryName;
	
	[SerializeField]
	private	Transform							achievementGrid;

	[SerializeField]
	private	Text								achievementName;

	[SerializeField]
	private	Text								achievementDescription;
	
	[SerializeField]
	private	Text								achievementPoints;
	
	[SerializeField]
	private	AchievementIconBehaviour			achievementIcon;
	
	[SerializeField]
	private	VisualAchievementProgess			visualAchievementProgress;

	[SerializeField]
	private	GameObject							achievementGranted;

	[SerializeField]
	private	GameObject							achievementNotGranted;

	[SerializeField]
	private	GameObject[]						rewardsObjects;

	[SerializeField]
	private	Text[]								rewardAmounts;
	

	private	List<Achievement>					achievementList;

	private	List<AchievementIconBehaviour>		achievementButtonsList;

	/// <summary>
	/// Keyed by achievement Id. Each value is a dictionary holding "achieved" (bool) and, for
	/// non-triggered achievements, "progress". An Id that is not present makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	private	Dictionary<string, object>			achievementsProgress;
	
// PROPERTIES
	private	Achievement							CurrentAchievement {
		set {
			// Every indicator is cleared first so only the one for this achievement's type ends up
			// visible: triggered achievements show granted or not-granted, and all others show the
			// progress bar.
			visualAchievementProgress.Hide();
			achievementGranted.SetActive(false);
			achievementNotGranted.SetActive(false);
			
			Dictionary<string, object>	achievementStatus	= (Dictionary<string, object>)achievementsProgress[value.Id];
			
			bool						achieved			= (bool)achievementStatus["achieved"];
			
			if	(value.Type == Enums.ACHIEVEMENT_TYPE.TRIGGERED) {
				achievementGranted.SetActive(achieved);
				achievementNotGranted.SetActive(!achieved);
			}
			else {
				// Convert.ToInt32 accepts whatever boxed numeric type the response holds, such as
				// long or double, where a direct (int) unboxing cast would throw.
				int						progress			= Convert.ToInt32(achievementStatus["progress"]);
				int						total				= value.Total;
						
				visualAchievementProgress.Show (progress, total);
			}
			
			achievementName.text		= Localization.Instance.Get(value.Name, Localization.StringModifier.TO_UPPER, new string[0]);
			achievementDescription.text	= Localization.Instance.Get(value.Description, new string[0]);
			achievementPoints.text		= value.Points.ToString();
			
			achievementIcon.Show(achieved, value.Icon);
			
			// The loop is bounded by rewardsObjects, so value.Rewards needs at least that many
			// entries. A reward with quantity 0 hides its object, but its label is still written.
			for	(int i = 0; i < rewardsObjects.Length; i++) {
				int		rewardValue		= value.Rewards[i].Quantity;
				bool	activateObject	= rewardValue > 0;
				
				rewardsObjects[i].SetActive(activateObject);
				rewardAmounts[i].text	= rewardValue.ToString();
			}
		}
	}

	public void	Show(AchievementGroup currentGroup, int progress, int points, Dictionary<string, object> achievementsProgress) {
		gameObject.SetActive(true);
		this.achievementsProgress	= achievementsProgress;
		// For example, progress 3 in a group of 10 achievements shows "3/10".
		categoryProgress.text		= progress + "/" + currentGroup.Achievements.Count;
		// Sums the Points of every achievement in the group, so the passed-in points show over the
		// total, e.g. "45/120".
		int totalPoints				= 0;
		for	(int i = 0; i < currentGroup.Achievements.Count; i++) {
			totalPoints				+= currentGroup.Achievements[i].Points;
		}
		
		Texture2D	icon			= AssetManagerGD.Instance.GetAssetFromBundle(
													AssetManagerGD.Instance.achievementsBundle,
													currentGroup.Icon)		as	Texture2D;
		// The sprite covers the whole texture with its pivot at the bottom-left corner. If the
		// bundle lookup does not yield a Texture2D, icon is null and icon.width throws.
		Sprite 		sprite			= Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), Vector2.zero);
		categoryIcon.sprite			= sprite;
		categoryName.text			= Localization.Instance.Get(currentGroup.Name, Localization.StringModifier.TO_UPPER, new string[0]);
		categoryPoints.text			= points + "/" + totalPoints;
		
		achievementList				= currentGroup.Achievements;
		// Assumes the group has at least one achievement; an empty list throws here.
		CurrentAchievement			= achievementList[0];
		CreateGrid();
	}

	public void	Hide() {
		gameObject.SetActive(false);
		
		// Destroy is deferred until the end of the frame, so childCount and GetChild(i) stay
		// stable during the loop. achievementButtonsList must line up with the grid children by
		// index.
		for	(int i = 0; i < achievementGrid.childCount; i++) {
			achievementButtonsList[i].onClicked	-= OnAchievementClicked;
			Destroy(achievementGrid.GetChild(i).gameObject);
		}
	}

	private	void CreateGrid() {
		// A fresh list is built on each call. The index i given to each icon is its position in
		// achievementList, which OnAchievementClicked relies on.
		achievementButtonsList						= new List<AchievementIconBehaviour>();
		
		for	(int i = 0; i < achievementList.Count; i++) {
			Achievement								achievement				= achievementList[i];
			Dictionary<string, object>				achievementStatus		= (Dictionary<string, object>)achievementsProgress[achievement.Id];
			bool									achieved				= (bool)achievementStatus["achieved"];
			
			AchievementIconBehaviour	playerButton	= AchievementIconBehaviour.InstantiateNew	(achieved,
																achievement.Icon, achievementGrid, i);
			playerButton.onClicked						+= OnAchievementClicked;

			
			achievementButtonsList.Add(playerButton);
		}
	}

// EVENTS
	private	void	OnAchievementClicked(int index) {
		CurrentAchievement = achievementList[index];
	}

}
