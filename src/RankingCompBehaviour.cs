/*
 * Polls the player's ranking summary while enabled and shows the category, position, week number
 * and time left. OnEnable requests it at once and then every repeateRate seconds, and OnDisable
 * stops the polling. Each successful response also schedules a local push for when the current
 * ranking ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Ranking comp behaviour.
/// </summary>
public class RankingCompBehaviour : MonoBehaviour 
{
	//----------------------------------------------------------------------------------------------
	#region MONOBEHAVIOUR
		
	void OnEnable()
	{
		InvokeRepeating("GetRanking", 0, repeateRate);
	}
		
	void OnDisable()
	{
		// CancelInvoke without arguments stops every pending invoke on this behaviour, which here
		// is only the poll.
		CancelInvoke();
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PUBLIC METHODS

	public void GoToRanking()
	{
		ScenesManagerBehaviour.Instance.GoToRankingScene();
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PRIVATE METHODS

	void GetRanking()
	{
		BackendRequests.GetUserRankingInfo(GetRankingInitDone);
	}

	void GetRankingInitDone(bool success, object data)
	{
		// Unity's null check keeps a late response from updating a destroyed component.
		if (this != null)
		{
			if (success)
			{
				var json = data as Dictionary<string, object>;
				if (json != null)
				{
					var intCategory = Convert.ToInt32(json["category"]);
					// The category is the name of the Enums.Category_t value, which the setter
					// then uses as a localization key.
					Category = ((Enums.Category_t)intCategory).ToString();

					// Weekly position.
					WeeklyPosition = Convert.ToInt32(json["dailyPosition"]);

					// Finish.
					Finish = TimeSpan.FromMilliseconds(Convert.ToDouble(json["dailyFinish"]));
                    
                    // Current week.
                    var seasonRanking = (Dictionary<string, object>)json["seasonRanking"];
                    var numWeek = Convert.ToInt32(seasonRanking["numWeek"]);
                    Week = numWeek.ToString();

					// Schedule the local push notification.
					float finish = Convert.ToSingle(json["dailyFinish"]);

					// Do not try to schedule if there is no more ranking to be finished yet.
					if (finish > 0)
					{
						// Converts the remaining milliseconds to whole seconds, so 3,600,000 ms
						// gives 3600 s. Convert.ToInt32 rounds rather than truncating.
						TimeSpan timeSpan = TimeSpan.FromMilliseconds(finish);
						int seconds = Convert.ToInt32(timeSpan.TotalSeconds);
						string localPushTitle = Localization.Instance.Get("ranking_local_push_title");
						string localPushMessage = Localization.Instance.Get("ranking_local_push_title");
						// Each poll schedules the notification again under the same fixed id.
						UTNotifications.Manager.Instance.ScheduleNotification(seconds, localPushTitle, localPushMessage, Consts.RANKING_LOCAL_PUSH_ID);
					}
				}
			}
			else
			{
				var json = data as Dictionary<string, object>;
				ErrorHandler.Instance.ServerError(0, json);
			}
		}
	}

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PRIVATE VARIABLES

	[SerializeField]
	Text category;

	[SerializeField]
	Text weeklyPosition;

	[SerializeField]
	Text week;

	[SerializeField]
	Text finish;

    const string RANKING_LOCAL_PUSH_TITLE = "ranking_local_push_title";
    const string RANKING_LOCAL_PUSH_MESSAGE = "ranking_local_push_title";

    [SerializeField]
	float repeateRate = 60;

	#endregion


	//----------------------------------------------------------------------------------------------
	#region PRIVATE PROPERTIES

	string Category
	{
		// Localizes the key and converts it to upper case.
		set { category.text = Localization.Instance.Get(value, Localization.StringModifier.TO_UPPER); }
	}

	string Week
	{
		set { week.text = value; }
	}

	int WeeklyPosition
	{
		// A position of zero or below shows as a dash.
		set { weeklyPosition.text = value <= 0 ? "-" : value.ToString(); }
	}

	TimeSpan Finish
	{
		set
		{
			// Uses two-digit day, hour and minute parts, each followed by the first character of
			// its localized unit word.
			char days = Localization.Instance.Get("days_key")[0];
			char hours = Localization.Instance.Get("hours_key")[0];
			char minutes = Localization.Instance.Get("minutes_key")[0];
            finish.text = String.Format("{0:D2}" + days + " {1:D2}" + hours + " {2:D2}" + minutes,
                value.Days, value.Hours, value.Minutes);
		}
	}

	#endregion
}
