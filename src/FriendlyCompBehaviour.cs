/*
 * Asks the backend once on Start for the friends competition summary and shows it: friend count,
 * points, season countdown, progress toward the next prize level and that level's reward. The
 * callback reads the response dictionary and passes each value to a setter-only property, which
 * updates its serialized UI element. The level points thresholds come from the cached
 * FriendsPrizes list, indexed by level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Friendly comp behaviour.
/// </summary>
public class FriendlyCompBehaviour : MonoBehaviour 
{
	//----------------------------------------------------------------------------------------------
	#region MONOBEHAVIOUR

	void Start()
	{
		BackendRequests.GetFriendsStart(GetFriendsStartDone);
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PUBLIC METHODS

	public void GoToFriends()
	{
		ScenesManagerBehaviour.Instance.GoToFriendsScene();
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PRIVATE METHODS

	void GetFriendsStartDone(bool success, object data)
	{
		// Unity's overloaded null check is true once the component is destroyed, so a response
		// that arrives later updates nothing.
		if (this != null)
		{
			if (success)
			{
				var json = data as Dictionary<string, object>;
				if (json != null)
				{
					NumFriends = Convert.ToInt32(json["numberFriends"]);
					var pointsFriends = Convert.ToInt32(json["pointsFriends"]);
					Points = pointsFriends;

					var endSeason = Convert.ToDouble(json["endSeason"]);
					// A negative remaining time is clamped to zero, so the countdown shows zeros.
					endSeason = endSeason <= 0 ? 0 : endSeason;
					Finish = TimeSpan.FromMilliseconds(Convert.ToDouble(endSeason));

					// Progress.
					var currentLevel = Convert.ToInt32(json["levelFriends"]);
					var prevLevelPoints = 0;
					var currentLevelPoints = 0;

					Dictionary<string, object> level = null;
					Dictionary<string, object> prize = null;

					// Level 0 has no previous threshold, so its progress counts from 0 points.
					if (currentLevel > 0)
					{
						level = CacheBehaviour.Instance.FriendsPrizes[currentLevel - 1] as Dictionary<string, object>;
						prize = level["prize"] as Dictionary<string, object>;
						prevLevelPoints = Convert.ToInt32(prize["points"]);
					}

					// The reward shown belongs to the same current-level prize whose points set
					// the upper bound.
					level = CacheBehaviour.Instance.FriendsPrizes[currentLevel] as Dictionary<string, object>;
					prize = level["prize"] as Dictionary<string, object>;
					currentLevelPoints = Convert.ToInt32(prize["points"]);
						
					int totalLevelPoints = currentLevelPoints - prevLevelPoints;
					int pointsInLevel = pointsFriends - prevLevelPoints;
					// Share of the current level's points range already earned. With a previous
					// threshold of 100, a current one of 300 and 150 points, this is 50 / 200 =
					// 0.25.
					Progress = (float)pointsInLevel / (float)totalLevelPoints;


					// Reward.
					var reward = prize["reward"] as Dictionary<string, object>;
					RewardQuantity = Convert.ToInt32(reward["quantity"]);

					var type = Convert.ToInt32(reward["type"]);

					var envelopeType = -1;
					if (reward.ContainsKey("envelopeType"))
					{
						envelopeType = Convert.ToInt32(reward["envelopeType"]);
					}

					// Without envelopeType, reward type t uses sprite t - 1, so type 1 uses the
					// first sprite. Envelope types 0 to 3 use sprites 3 to 6, and any other
					// envelope type leaves the icon unchanged.
					if (envelopeType == -1)
					{
						RewardIcon = rewardSprites[type - 1];
					}
					else
					{
						switch (envelopeType)
						{
							case 0: 
								RewardIcon = rewardSprites[3]; 
								break;

							case 1: 
								RewardIcon = rewardSprites[4]; 
								break;

							case 2: 
								RewardIcon = rewardSprites[5]; 
								break;

							case 3: 
								RewardIcon = rewardSprites[6]; 
								break;
						}
					}
				}
			}
			else
			{
				var json = data as Dictionary<string, object>;
				// Failures go to the shared error handler with the response dictionary, or with
				// null if data is not a dictionary.
				ErrorHandler.Instance.ServerError(0, json);
			}
		}
	}

	#endregion

	//----------------------------------------------------------------------------------------------
	#region PRIVATE VARIABLES

	[SerializeField]
	Text numFriends;

	[SerializeField]
	Text points;

	[SerializeField]
	Text finish;

	[SerializeField]
	Image progressImg;

	[SerializeField]
	Text rewardLbl;

	[SerializeField]
	Image rewardImg;

	[SerializeField]
	List<Sprite> rewardSprites;

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PRIVATE PROPERTIES

	int NumFriends
	{
		set { numFriends.text = value.ToString(); }
	}

	int Points
	{
		set { points.text = value.ToString(); }
	}

	TimeSpan Finish
	{
		set
		{
			// Each unit suffix is the first character of its localized word, and each number has
			// at least two digits. Days, hours and minutes are the TimeSpan parts, not totals, so
			// 3 days, 5 hours and 7 minutes show as 03, 05 and 07, each followed by its suffix.
			char days = Localization.Instance.Get("days_key")[0];
			char hours = Localization.Instance.Get("hours_key")[0];
			char minutes = Localization.Instance.Get("minutes_key")[0];
			finish.text = String.Format("{0:D2}" + days + " {1:D2}" + hours + " {2:D2}" + minutes, 
                value.Days, value.Hours, value.Minutes);
		}
	}

	float Progress
	{
		set { progressImg.fillAmount = value; }
	}

	int RewardQuantity
	{
		set { rewardLbl.text = value.ToString(); }
	}

	Sprite RewardIcon
	{
		set { rewardImg.sprite = value; }
	}

	#endregion
}
