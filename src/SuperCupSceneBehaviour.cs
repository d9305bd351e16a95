/*
 * Runs the super cup scene. On Start, and whenever the main panel reports enrollment or either
 * panel's countdown ends, it requests cup info and then next-match info. From both answers it sets
 * the account's cup flags and shows either the main panel or the play panel. SuperCupUserRoundInfo
 * parses one round's dictionary into two SuperCupUserMatchInfo entries, each holding a
 * CupMatchResult score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SuperCupSceneBehaviour : MonoBehaviour
{
	/// <summary>
	/// Localization keys for the title and text of the local notification scheduled when the cup
	/// countdown is running.
	/// </summary>
	private const string SUPERCUP_LOCAL_PUSH_TITLE = "supercup_local_push_title";
	private const string SUPERCUP_LOCAL_PUSH_MESSAGE = "supercup_local_push_message";

	[SerializeField]
	private SuperCupMainPanelBehaviour mainPanel = null;

	[SerializeField]
	private SuperCupPlayPanelBehaviour playPanel = null;

	[SerializeField]
	private TutorialManager tutorialManager = null;

	/// <summary>
	/// Delay in seconds, as Invoke takes it, before cup info is requested again once the countdown
	/// has reached zero.
	/// </summary>
	[SerializeField]
	private float preparingResetTime = 0;

	/// <summary>
	/// Subscribed here and removed in OnDestroy, so the panels stop calling into this scene once it
	/// is destroyed.
	/// </summary>
	private void Awake()
	{
		mainPanel.OnUserEnrolled += GetCupInfo;
		mainPanel.OnCountDownEnded += OnCountDownEnded;

		playPanel.OnPlayCountDownEnded += OnCountDownEnded;
	}

	private void Start()
	{
		GetCupInfo();
	}

	private void OnDestroy()
	{
		mainPanel.OnUserEnrolled -= GetCupInfo;
		mainPanel.OnCountDownEnded -= OnCountDownEnded;

		playPanel.OnPlayCountDownEnded -= OnCountDownEnded;
	}

	public void ShowTutorialOnDemand()
	{
		tutorialManager.ShowTutorialOnDemand((int)TutorialManager.TutorialScene.SuperCup);
	}

	/// <summary>
	/// The loading popup is hidden only at the end of a fully successful cup info flow.
	/// </summary>
	private void OnCountDownEnded()
	{
		LoadingPopupBehaviour.Instance.Show(true);
		GetCupInfo();
	}

	private void GetCupInfo()
	{
		BackendRequests.GetCupInfo(OnCupInfoReceived);
	}

	/// <summary>
	/// The requests are chained: next-match info is asked for only after cup info succeeds, and
	/// nothing is shown unless both succeed. Either failure goes to ErrorHandler without hiding the
	/// loading popup.
	/// </summary>
	private void OnCupInfoReceived(bool ok, object cupInfoData)
	{
		if (ok)
		{
			BackendRequests.GetCupNextMatch((bool ok2, object nextMatchData) =>
		    {
			    if (ok2)
			    {
				Dictionary<string, object> cupInfo = (Dictionary<string, object>)cupInfoData;
				Dictionary<string, object> nextMatchInfo = (Dictionary<string, object>)nextMatchData;

				List<object> matchesList = (List<object>)cupInfo["matches"];
				double timeToEnd = Convert.ToDouble(cupInfo["timeToEnd"]);
				// A null "enroll" counts as not enrolled.
				bool isEnrolled = cupInfo["enroll"] != null && (bool)cupInfo["enroll"];
				Account.Instance.IsEnrolledInSuperCup = isEnrolled;

				// The player counts as in an active cup only when "idCup" is a string; this
				// decides which panel is shown.
				bool isPlaying = nextMatchInfo["idCup"] != null && nextMatchInfo["idCup"].GetType() == typeof(string);
				Account.Instance.HasActiveSupercup = isPlaying;

				int supercupCost = Convert.ToInt32(nextMatchInfo["cost"]);

				if (!Account.Instance.HasActiveSupercup)
				{
					// Every response with timeToEnd at or below zero schedules another GetCupInfo,
					// so the scene keeps polling until the time is positive or a cup is active.
					// Invoke finds the method by its name string, so renaming GetCupInfo stops
					// this silently.
					if (timeToEnd <= 0)
					{
						Invoke("GetCupInfo", preparingResetTime);
					}

					mainPanel.Show(timeToEnd, supercupCost);
					playPanel.Hide();

					if (timeToEnd > 0)
					{
                        // timeToEnd is read as milliseconds: 90000 gives a 90-second notification
                        // delay, with Convert.ToInt32 rounding to the nearest second.
                        TimeSpan timeSpan = TimeSpan.FromMilliseconds(timeToEnd);
						string pushTitle = Localization.Instance.Get(SUPERCUP_LOCAL_PUSH_TITLE);
						string pushText = Localization.Instance.Get(SUPERCUP_LOCAL_PUSH_MESSAGE);
						int timeToPush = Convert.ToInt32(timeSpan.TotalSeconds);
						UTNotifications.Manager.Instance.ScheduleNotification(timeToPush, pushTitle, pushText, (int)NotificationManager.NotificationID.Supercup);
					} 
				}
				else
				{
					mainPanel.Hide();
					playPanel.Show(cupInfo, nextMatchInfo, supercupCost);
				}

				// Runs for both panel branches.
				RewardsNotificationManager.Instance.RewardsConsecutionCheck(cupInfoData);
				LoadingPopupBehaviour.Instance.Hide();
			    }
			    else
			    {
				Dictionary<string, object> data = nextMatchData as Dictionary<string, object>;
				ErrorHandler.Instance.ServerError((int)GameSparksErrors.ServerError, data);
			    }
		    });
		}
		else
		{
			Dictionary<string, object> data = cupInfoData as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError((int)GameSparksErrors.ServerError, data);
		}
	}
}

public class SuperCupUserRoundInfo
{
	public SuperCupUserMatchInfo FirstMatch { get; private set; }
	public SuperCupUserMatchInfo SecondMatch { get; private set; }

	public string IdMatch { get; private set; }

	public bool HasPlayer1Played { get; private set; }
	public bool HasPlayer2Played { get; private set; }

	public string Player1Id { get; private set; }
	public string Player2Id { get; private set; }

	public int NumRound { get; private set; }

	/// <summary>
	/// Every key is read directly, so a missing key or a wrong type throws. The match id comes from
	/// the nested "_id" dictionary's "$oid" entry.
	/// </summary>
	public SuperCupUserRoundInfo(Dictionary<string, object> roundInfo)
	{
		bool played1 = (bool)roundInfo["played1"];
		double timeToStart1 = Convert.ToDouble(roundInfo["timetoMatch1"]);
		double timeToFinish1 = Convert.ToDouble(roundInfo["timetoEnd1"]);
		object match1 = roundInfo["match1"];

		bool played2 = (bool)roundInfo["played2"];
		double timeToStart2 = Convert.ToDouble(roundInfo["timetoMatch2"]);
		double timeToFinish2 = Convert.ToDouble(roundInfo["timetoEnd2"]);
		object match2 = roundInfo["match2"];

		HasPlayer1Played = (bool)roundInfo["player1played"];
		HasPlayer2Played = (bool)roundInfo["player2played"];

		Player1Id = (string)roundInfo["idUser1"];
		Player2Id = (string)roundInfo["idUser2"];

		NumRound = Convert.ToInt32(roundInfo["numPhase"]);

		Dictionary<string, object> idInfo = (Dictionary<string, object>)roundInfo["_id"];
		IdMatch = (string)idInfo["$oid"];

		// Each player id is compared with the signed-in account, so IsUserPlaying is set on the
		// first match for player 1 and on the second for player 2.
		bool isPlayer1 = Player1Id.Equals(Account.Instance.Id);
		bool isPlayer2 = Player2Id.Equals(Account.Instance.Id);

		FirstMatch = new SuperCupUserMatchInfo(played1, timeToStart1, timeToFinish1, match1, isPlayer1, true);
		SecondMatch = new SuperCupUserMatchInfo(played2, timeToStart2, timeToFinish2, match2, isPlayer2, false);
	}

	public class SuperCupUserMatchInfo
	{
		public SuperCupUserMatchInfo(bool played, double timeToStart, double timeToFinish, object result, bool isUserPlaying, bool isFirst)
		{
			IsUserPlaying = isUserPlaying;
			Played = played;
			TimeToStart = timeToStart;
			TimeToFinish = timeToFinish;
			IsFirst = isFirst;

			List<object> extratimeResults = null;
			// Result is always a one-element array. A List<object> result gives the [home, away]
			// score, and anything else gives a not-played result.
			if (result != null && result.GetType() == typeof(List<object>))
			{
				extratimeResults = (List<object>)result;
			}
			
			Result = new CupMatchResult[1];
			if (extratimeResults != null)
			{
                int homeGoals = Convert.ToInt32(extratimeResults[0]);
                int awayGoals = Convert.ToInt32(extratimeResults[1]);

                Result[0] = new CupMatchResult(homeGoals, awayGoals);
			}
			else
			{
				Result[0] = new CupMatchResult();
			}
		}

		public bool Played { get; private set; }

		public double TimeToStart { get; private set; }
		public double TimeToFinish { get; private set; }

		public CupMatchResult[] Result { get; private set; }

		public bool IsUserPlaying { get; private set; }

		public bool IsFirst { get; private set; }
	}

	public class CupMatchResult
	{
		/// <summary>
		/// Missed becomes true when either goal count equals this value.
		/// </summary>
		private const int MATCH_MISS_RESULT = 100;

		private const string MATCH_NOT_PLAYED_RESULT = "-";

		public CupMatchResult(int homeGoals, int awayGoals, bool homeWonByPenalties = false, bool awayWonByPenalties = false)
		{
			SetResult(homeGoals, awayGoals, homeWonByPenalties, awayWonByPenalties);
		}

		/// <summary>
		/// Not played: both goal strings are "-" and Missed stays false.
		/// </summary>
		public CupMatchResult()
		{
			HomeGoals = MATCH_NOT_PLAYED_RESULT;
			AwayGoals = MATCH_NOT_PLAYED_RESULT;
			MatchResult = Enums.match_result.not_played;
		}

		public string HomeGoals { get; private set; }
		public string AwayGoals { get; private set; }
		public bool Missed { get; private set; }

		public Enums.match_result MatchResult { get; private set; }

		public bool HomeWonByPenalties { get; private set; }
		public bool AwayWonByPenalties { get; private set; }


		private void SetResult(int homeGoals, int awayGoals, bool homeWonByPenalties, bool awayWonByPenalties)
		{
			// A 100-0 score gives Missed true and also home_wins, since the outcome comes from the
			// same numbers.
			Missed = homeGoals == MATCH_MISS_RESULT || awayGoals == MATCH_MISS_RESULT ? true : false;

			HomeGoals = homeGoals.ToString();
			AwayGoals = awayGoals.ToString();
			if (homeGoals > awayGoals)
			{
				MatchResult = Enums.match_result.home_wins;
			}
			else if (homeGoals < awayGoals)
			{
				MatchResult = Enums.match_result.away_wins;
			}
			else
			{
				MatchResult = Enums.match_result.tie;
			}
			// The penalty flags are stored as given and don't change MatchResult, so 1-1 with
			// homeWonByPenalties is still a tie. SuperCupUserMatchInfo never passes them, so they
			// stay false there.
			HomeWonByPenalties = homeWonByPenalties;
			AwayWonByPenalties = awayWonByPenalties;
		}
	}
}
