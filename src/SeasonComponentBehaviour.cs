/*
 * Fills the season panel from the week data and prizes prepared by the ranking scene. InitSeason
 * runs Init first. Init moves currentWeekTransform to its sibling slot and then collects the week
 * and prize children, so the arrays reflect the updated hierarchy order. Week rows and prize rows
 * are then filled by position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeasonComponentBehaviour : MonoBehaviour {
	private	SeasonWeekBehaviour[]			weekList;
	private	SeasonPrizesBehaviour[]			weekPrizesList;

	[SerializeField]
	private	Transform						currentWeekTransform;

	private void	Init(int currentWeek) {
		// currentWeek is 1-based, so week 3 becomes sibling index 2.
		currentWeekTransform.SetSiblingIndex(currentWeek -1);
		

		weekList				= GetComponentsInChildren<SeasonWeekBehaviour>();
		weekPrizesList			= GetComponentsInChildren<SeasonPrizesBehaviour>();
	}

	public	void		InitSeason(int currentWeek,
										List<Dictionary<string, object>> seasonData,
										List<Prize> pricesList) {
		Init (currentWeek);

		SetSeasonInfo (seasonData);

		DrawPrizes (pricesList);
	}

	private	void		SetSeasonInfo(List<Dictionary<string, object>> seasonData) {
		for (int i = 0; i < seasonData.Count; i++) {
			// Rows are numbered i + 1, and weekList needs at least as many entries as seasonData.
			weekList[i].ShowInfo (i + 1, seasonData[i]);
		}
	}

	private	void		DrawPrizes(List<Prize> pricesList) {
		for (int i = 0; i < weekPrizesList.Length; i++) {
			// Only the first packet of each prize is shown. List index i is category i + 1,
			// matching the category order of the array built by the ranking scene.
			KeyValuePair<int, Packet>	prize		= pricesList[i].PacketList[0];
			string						category	= Localization.Instance.Get(((Enums.Category_t)(i+1)).ToString(),
														Localization.StringModifier.TO_UPPER,
														new string[0]);

			weekPrizesList[i].ShowPrize	(category, prize);
		}
	}
}
