/*
 * Fills one week row of the season panel from a week dictionary. The week label is localized with
 * the week number as its argument, and the category by its enum name. Position and points are
 * shown as numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeasonWeekBehaviour	: MonoBehaviour {
	/// <summary>
	/// This is the same localization key the ranking scene uses for its week label.
	/// </summary>
	private	const	string				WEEK_KEY		= "week";

	[SerializeField]
	private	Text						weekLabel;

	[SerializeField]
	private	Text						categoryLabel;

	[SerializeField]
	private	Text						positionLabel;

	[SerializeField]
	private	Text						pointsLabel;

	/// <summary>
	/// Set in the inspector and exposed read-only; ShowInfo never changes it.
	/// </summary>
	[SerializeField]
	private	bool						isCurrentWeek;

// PROPERTIES
	public	bool						IsCurrentWeek {
		get {
			return isCurrentWeek;
		}
	}

	public void	ShowInfo(int numWeek, Dictionary<string, object> info) {
		string		week		= Localization.Instance.Get(WEEK_KEY,
												Localization.StringModifier.TO_UPPER,
												new string[]{numWeek.ToString()});

		// The keys "category", "position" and "points" must exist, but each may hold null. A null
		// value gives an empty label instead of a number or category name.
		string		category	= info["category"] != null
									? Localization.Instance.Get(((Enums.Category_t)Convert.ToInt32(info["category"])).ToString(),
																		Localization.StringModifier.TO_UPPER,
																		new string[0])
									: string.Empty;

		string		position	= info["position"] != null
									? Convert.ToInt32(info["position"]).ToString()
									: string.Empty;

		string		points		= info["points"] != null
									? Convert.ToInt32(info["points"]).ToString()
									: string.Empty;

		weekLabel.text		= week;
		categoryLabel.text	= category;
		positionLabel.text	= position;
		pointsLabel.text	= points;
	}
}
