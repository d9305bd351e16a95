/*
 * Shows a league one match day at a time from a status dictionary whose "matches" entry is a list
 * of days, each a list of match dictionaries. Init parses every day into StoryMatch lists, chooses
 * the starting day from "matchesPlayed", records the player's opponent on that day in UserRival
 * and then draws the day. DisplayMatchDay puts the player's match into the fixed userMatch
 * scoreboard and spawns a scoreboard under matchDaysHolder for each other match.
 */
using System.Collections.Generic;
using UnityEngine;


public class LeagueMatchDayBehaviour : MatchDayBehaviourBase
{
    [SerializeField]
    private StoryMatchDayScoreboardBehaviour userMatch;
    [SerializeField]
    private Transform matchDaysHolder;

    private List<StoryMatch>[] matchDaysList;
    private List<StoryMatch> currentMatchDay;

    public override void Init(Dictionary<string, object> competitionStatus)
    {
        type = StoryTrophyInfo.competition_type.league;
        List<object> matchDaysInfo = competitionStatus["matches"] as List<object>;
        int matchesPlayed = System.Convert.ToInt32(competitionStatus["matchesPlayed"]);

        initMatchDayIndex = matchesPlayed;
        // The index is clamped to the last day: with 10 days and 10 played it becomes 9, while
        // initMatchDayIndex keeps 10.
        currentMatchDayIndex = (matchesPlayed < matchDaysInfo.Count) ? matchesPlayed : matchDaysInfo.Count - 1;

        matchDaysList = new List<StoryMatch>[matchDaysInfo.Count];
        for (int i = 0; i < matchDaysInfo.Count; i++)
        {
            List<object> matchesInfo = matchDaysInfo[i] as List<object>;
            matchDaysList[i] = new List<StoryMatch>();

            for (int j = 0; j < matchesInfo.Count; j++)
            {
                Dictionary<string, object> info = matchesInfo[j] as Dictionary<string, object>;
                StoryMatch match = new StoryMatch(info, StoryTrophyInfo.competition_type.league);

                if (currentMatchDayIndex == i && match.IsPlayerMatch)
                {
                    // The opponent is whichever side is not UserMe, compared by reference. If the
                    // current day has several player matches, the last one wins.
                    UserRival = match.HomeTeam == Account.Instance.UserMe ? match.AwayTeam : match.HomeTeam;
                }

                matchDaysList[i].Add(match);
            }
        }

        currentMatchDay = matchDaysList[currentMatchDayIndex];

        matchDaysNumber = matchDaysInfo.Count;
        DisplayMatchDay();
    }

    protected override void DisplayMatchDay()
    {
        // Earlier rows are cleared first, so switching days does not stack scoreboards.
        ClearHolder();
        currentMatchDay = matchDaysList[currentMatchDayIndex];

        for (int i = 0; i < currentMatchDay.Count; i++)
        {
            StoryMatch match = currentMatchDay[i];

            if (match.IsPlayerMatch)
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
        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs and every child is reached.
        for (int i = 0; i < matchDaysHolder.childCount; i++)
        {
            Destroy(matchDaysHolder.GetChild(i).gameObject);
        }
    }
}
