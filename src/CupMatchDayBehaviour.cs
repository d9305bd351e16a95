/*
 * Shows one cup round at a time, with the user's own match in a dedicated scoreboard. Init turns
 * every phase into a list of StoryCupMatch and picks the round from "lastPhase", clamped to the
 * last phase. It records the user's rival from that round and then calls DisplayMatchDay.
 * DisplayMatchDay clears the holder and redraws whichever round currentMatchDayIndex points to, so
 * changing that inherited index and calling it again switches rounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class CupMatchDayBehaviour : MatchDayBehaviourBase
{
	[SerializeField]
	StoryMatchDayScoreboardBehaviour userMatch;

	[SerializeField]
	Transform matchDaysHolder;

	List<StoryCupMatch>[] matchDaysList;

	List<StoryCupMatch> currentMatchDay;

	public override void Init (Dictionary<string, object> competitionStatus)
	{
		type = StoryTrophyInfo.competition_type.cup;

		List<object> phases = (List<object>)competitionStatus ["phases"];
		int lastPhase = System.Convert.ToInt32(competitionStatus ["lastPhase"]);
		// ON CUP THIS IS THE MATCH DAY MEANING THE ROUND
		initMatchDayIndex = lastPhase;
		currentMatchDayIndex = lastPhase < phases.Count ? lastPhase : (phases.Count - 1);

		matchDaysList = new List<StoryCupMatch>[phases.Count];

		for (int i = 0; i < phases.Count; ++i)
		{
			List<object> matches = (List<object>)phases [i];
			matchDaysList [i] = new List<StoryCupMatch> ();

			for (int j = 0; j < matches.Count; j++)
			{
				Dictionary<string, object> match = (Dictionary<string, object>)matches [j];
				StoryCupMatch m = new StoryCupMatch (match, StoryTrophyInfo.competition_type.cup, i);

				if(currentMatchDayIndex == i && m.IsPlayerMatch)
				{
					// The rival is whichever side of the user's match in the current round is not
					// the account's own team.
					UserRival = m.HomeTeam == Account.Instance.UserMe ? m.AwayTeam : m.HomeTeam;
				}

				matchDaysList[i].Add(m);
			}
		}

		currentMatchDay = matchDaysList [currentMatchDayIndex];
		matchDaysNumber = phases.Count;
		

		DisplayMatchDay ();
	}

	protected override void DisplayMatchDay()
	{
		ClearHolder ();

		currentMatchDay = matchDaysList [currentMatchDayIndex];
		
		// Non-user matches are instantiated fresh on each display. Every user match re-inits the
		// same userMatch scoreboard.
		for (int i = 0; i < currentMatchDay.Count; i++)
		{
			StoryMatch match = currentMatchDay [i];
			if(match.IsPlayerMatch)
			{
				userMatch.Init(match);
			}
			else
			{
				StoryMatchDayScoreboardBehaviour.InstantateNew(match, matchDaysHolder);
			}
		}
	}

	private void ClearHolder()
	{
		// Unity's Destroy is deferred to the end of the frame, so childCount and the child indices
		// stay stable while this loop runs.
		for (int i = 0; i < matchDaysHolder.childCount; i++)
		{
			GameObject.Destroy(matchDaysHolder.GetChild(i).gameObject);
		}
	}
}
