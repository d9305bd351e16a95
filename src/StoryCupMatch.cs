/*
 * Turns one match dictionary from the competition status into a cup match model. After the base
 * StoryMatch constructor runs, the competition type selects SetCupMatch for single-result cups or
 * SetTwoMatchCup for two-legged ties. Each reads the results, derives State from "played1" and
 * which team ids are present, then resolves the teams. A team id missing from
 * CacheBehaviour.Instance.StoryTeams is taken to be the user's account. Finally, each sets the
 * bracket fields CurrentPhase, CurrentPosition, NextPosition and IsNextMatchHome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class StoryCupMatch : StoryMatch
{
	public enum cup_match_state {played, all_scheduled, home_scheduled, away_scheduled, not_scheduled};

	public int CurrentPhase{get; private set;}
	public int CurrentPosition{get; private set;}
	public int NextPosition{get; private set;}
	public bool IsNextMatchHome{get; private set;}

	public cup_match_state State{get; private set;}

	public bool IsReturnMatch{get; private set;}

	public bool HadPenalties{get; private set;}

	public StoryCupMatch(Dictionary<string, object> info, StoryTrophyInfo.competition_type type, int phase) : base (info, type)
	{
		// Any other competition type leaves every cup-specific property at its default.
		if(type == StoryTrophyInfo.competition_type.cup) {
			SetCupMatch (info, phase);
		} else if (type == StoryTrophyInfo.competition_type.two_match_cup) {
			SetTwoMatchCup (info, phase);
		}
	}

	private void SetTwoMatchCup(Dictionary<string, object> info, int phase)
	{
		// A value that is missing or is not exactly a List<object> is treated as unplayed. The
		// indexer itself still requires the key to exist.
		List<object> match1Results = info ["match1"]!=null && info ["match1"].GetType() == typeof(List<object>)? (List<object>)info["match1"]: null ;
		List<object> match2Results = info ["match2"]!=null && info ["match2"].GetType() == typeof(List<object>)? (List<object>)info["match2"]: null ;

		// There is one slot per leg, and a leg that has not been played gets a default
		// StoryMatchResult.
		Result = new StoryMatchResult[2];

		if (match1Results != null) // MATCH PLAYED
		{
			int homeResult = Convert.ToInt32 (match1Results [0]);
			int awayResult = Convert.ToInt32 (match1Results [1]);

			Result [0] = new StoryMatchResult (homeResult, awayResult, false, false);
		}
		else
		{
			Result [0] = new StoryMatchResult ();
		}

		if (match2Results != null) // MATCH PLAYED
		{
			int homeResult = Convert.ToInt32 (match2Results [0]);
			int awayResult = Convert.ToInt32 (match2Results [1]);
			// Penalties are only read with the second leg, and the "penalties" key must hold a
			// bool here.
			bool hasPenalties = (bool)info ["penalties"];
			bool homeWonPenalties = false;
			bool awayWonPenalties = false;

			if(hasPenalties)
			{
				string winnerId = (string)info ["win"];
				// Any winner id other than idUser1 credits the away side with the shootout.
				homeWonPenalties = winnerId.Equals((string)info["idUser1"]);
				awayWonPenalties = !homeWonPenalties;
			}


			Result [1] = new StoryMatchResult (homeResult, awayResult, homeWonPenalties, awayWonPenalties);
		}
		else
		{
			Result [1] = new StoryMatchResult ();
		}

		string homeTeamId;
		string awayTeamId;

		// Once "played1" is true, State is played no matter which ids are present.
		bool played1 = (bool)info ["played1"];
		if (played1)
		{
			State = cup_match_state.played;
			homeTeamId = info ["idUser1"] != null && info ["idUser1"].GetType () == typeof(string) ? (string)info ["idUser1"] : null;
			awayTeamId = info ["idUser2"] != null && info ["idUser2"].GetType () == typeof(string) ? (string)info ["idUser2"] : null;
		}
		else
		{
			homeTeamId = info ["idUser1"] != null && info ["idUser1"].GetType () == typeof(string) ? (string)info ["idUser1"] : null;
			awayTeamId = info ["idUser2"] != null && info ["idUser2"].GetType () == typeof(string) ? (string)info ["idUser2"] : null;

			// Any id that is missing is replaced with an empty string, and State records which
			// sides are known yet.
			if (homeTeamId == null && awayTeamId == null)
			{
				homeTeamId = awayTeamId = string.Empty;
				State = cup_match_state.not_scheduled;
			}
			else if (awayTeamId == null)
			{
				awayTeamId = string.Empty;
				State = cup_match_state.home_scheduled;
			}
			else if (homeTeamId == null)
			{
				homeTeamId = string.Empty;
				State = cup_match_state.away_scheduled;
			}
			else
			{
				State = cup_match_state.all_scheduled;
			}
		}

		switch (State)
		{
		case cup_match_state.played:
		case cup_match_state.all_scheduled:
			// An id absent from the team cache is treated as the user. The home side is checked
			// first, so it takes precedence if both sides qualify.
			var isPlayerMatch1 = !CacheBehaviour.Instance.StoryTeams.ContainsKey (homeTeamId);
			var isPlayerMatch2 = !CacheBehaviour.Instance.StoryTeams.ContainsKey (awayTeamId);

			IsPlayerMatch = isPlayerMatch1 || isPlayerMatch2;

			if (isPlayerMatch1)
				{
					HomeTeam = Account.Instance.UserMe;
					AwayTeam = CacheBehaviour.Instance.StoryTeams [awayTeamId];
				}
				else if (isPlayerMatch2)
				{
					HomeTeam = CacheBehaviour.Instance.StoryTeams [homeTeamId];
					AwayTeam = Account.Instance.UserMe;
				}
				else
				{
					HomeTeam = CacheBehaviour.Instance.StoryTeams [homeTeamId];
					AwayTeam = CacheBehaviour.Instance.StoryTeams [awayTeamId];
				}
			break;
		case cup_match_state.home_scheduled:
			isPlayerMatch1 = !CacheBehaviour.Instance.StoryTeams.ContainsKey (homeTeamId);

			if (isPlayerMatch1)
			{
				HomeTeam = Account.Instance.UserMe;
			}
			else
			{
				HomeTeam = CacheBehaviour.Instance.StoryTeams [homeTeamId];
			}
			AwayTeam = null;
			break;
		case cup_match_state.away_scheduled:
			isPlayerMatch2 = !CacheBehaviour.Instance.StoryTeams.ContainsKey (awayTeamId);

			if (isPlayerMatch2)
			{
				AwayTeam = Account.Instance.UserMe;
			}
			else
			{
				AwayTeam = CacheBehaviour.Instance.StoryTeams [awayTeamId];
			}
			HomeTeam = null;
			break;
		case cup_match_state.not_scheduled:
			HomeTeam = null;
			AwayTeam = null;
			break;
		}

		// These fields place the match in the bracket and tell which slot of the next match the
		// winner fills.
		CurrentPhase = phase;
		CurrentPosition = Convert.ToInt32 (info ["match"]);
		NextPosition = Convert.ToInt32 (info ["nextMatch"]);
		IsNextMatchHome = (bool)info ["first"];

	}

	private void SetCupMatch(Dictionary<string, object> info, int phase)
	{
		// A single-result cup match only uses "match1".
		List<object> matchResults = info ["match1"]!=null && info ["match1"].GetType() == typeof(List<object>)? (List<object>)info["match1"]: null ;

		Result = new StoryMatchResult[1];

		if (info.ContainsKey ("home"))
		{
			// When "home" is false the match is a return match. If the key is absent,
			// IsReturnMatch stays false.
			IsReturnMatch = !((bool)info ["home"]);
		}

		if (matchResults != null) // MATCH PLAYED
		{
			var homeResult = Convert.ToInt32 (matchResults [0]);
			var awayResult = Convert.ToInt32 (matchResults [1]);
			// Unlike the two-leg path, "penalties" is optional here and counts as false when
			// absent.
			bool hasPenalties = info.ContainsKey("penalties") ? (bool)info ["penalties"]: false;
			bool homeWonPenalties = false;
			bool awayWonPenalties = false;

			if(hasPenalties)
			{
				string winnerId = (string)info ["win"];
				homeWonPenalties = winnerId.Equals((string)info["idUser1"]);
				awayWonPenalties = !homeWonPenalties;
			}

			// A return match swaps the scores. For example, match1 [2, 1] with "home" false is
			// stored as 1–2.
			Result [0] = !IsReturnMatch
				? new StoryMatchResult (homeResult, awayResult, homeWonPenalties, awayWonPenalties)
				: new StoryMatchResult (awayResult, homeResult, homeWonPenalties, awayWonPenalties);
		}
		else
		{
			Result [0] = new StoryMatchResult ();
		}

		// Missing or non-string ids become empty strings straight away, which is why the checks
		// below test IsNullOrEmpty.
		string homeTeamId = info ["idUser1"]!=null && info ["idUser1"].GetType() == typeof(string)? (string)info["idUser1"]: string.Empty ;
		string awayTeamId = info ["idUser2"]!=null && info ["idUser2"].GetType() == typeof(string)? (string)info["idUser2"]: string.Empty ;

		// "played1" must be present as a bool, and when it is true State becomes played regardless
		// of the ids.
		bool played1 = (bool)info ["played1"];
		if (played1)
		{
			State = cup_match_state.played;
		}
		else
		{
			if (string.IsNullOrEmpty(homeTeamId) && string.IsNullOrEmpty(awayTeamId))
			{
				homeTeamId = awayTeamId = string.Empty;
				State = cup_match_state.not_scheduled;
			}
			else if (string.IsNullOrEmpty(awayTeamId))
			{
				awayTeamId = string.Empty;
				State = cup_match_state.home_scheduled;
			}
			else if (string.IsNullOrEmpty(homeTeamId))
			{
				homeTeamId = string.Empty;
				State = cup_match_state.away_scheduled;
			}
			else
			{
				State = cup_match_state.all_scheduled;
			}
		}

		switch (State)
		{
		case cup_match_state.played:
		case cup_match_state.all_scheduled:
			// Team resolution follows the same rules as in SetTwoMatchCup: an uncached id means
			// the user, and the home side is checked first.
			var isPlayerMatch1 = !CacheBehaviour.Instance.StoryTeams.ContainsKey (homeTeamId);
			var isPlayerMatch2 = !CacheBehaviour.Instance.StoryTeams.ContainsKey (awayTeamId);

			IsPlayerMatch = isPlayerMatch1 || isPlayerMatch2;

			if (isPlayerMatch1)
			{
				HomeTeam = Account.Instance.UserMe;
				AwayTeam = CacheBehaviour.Instance.StoryTeams [awayTeamId];
			}
			else if (isPlayerMatch2)
			{
				HomeTeam = CacheBehaviour.Instance.StoryTeams [homeTeamId];
				AwayTeam = Account.Instance.UserMe;
			}
			else
			{
				HomeTeam = CacheBehaviour.Instance.StoryTeams [homeTeamId];
				AwayTeam = CacheBehaviour.Instance.StoryTeams [awayTeamId];
			}
			break;
		case cup_match_state.home_scheduled:
			isPlayerMatch1 = !CacheBehaviour.Instance.StoryTeams.ContainsKey (homeTeamId);

			if (isPlayerMatch1)
			{
				HomeTeam = Account.Instance.UserMe;
			}
			else
			{
				HomeTeam = CacheBehaviour.Instance.StoryTeams [homeTeamId];
			}
			AwayTeam = null;
			break;
		case cup_match_state.away_scheduled:
			isPlayerMatch2 = !CacheBehaviour.Instance.StoryTeams.ContainsKey (awayTeamId);

			if (isPlayerMatch2)
			{
				AwayTeam = Account.Instance.UserMe;
			}
			else
			{
				AwayTeam = CacheBehaviour.Instance.StoryTeams [awayTeamId];
			}
			HomeTeam = null;
			break;
		case cup_match_state.not_scheduled:
			HomeTeam = null;
			AwayTeam = null;
			break;
		}

		// The bracket placement comes from "match", "nextMatch" and "first", all of which must be
		// present.
		CurrentPhase = phase;
		CurrentPosition = Convert.ToInt32 (info ["match"]);
		NextPosition = Convert.ToInt32 (info ["nextMatch"]);
		IsNextMatchHome = (bool)info ["first"];
	}
}
