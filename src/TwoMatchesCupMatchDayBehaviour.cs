/*
 * Shows a cup's match days one phase at a time, where the player can have several matches in a
 * phase. Init reads the phase from "lastPhase" when present and "actualPhase" otherwise, clamps it
 * to the last phase and parses every phase into StoryCupMatch lists. It takes the player's
 * opponent from the first player match of the current phase. DisplayMatchDay spawns rows for the
 * other teams' matches and puts the player's first unplayed match into the fixed userMatch
 * scoreboard. It also spawns rows for the player's remaining matches.
 */
using System.Collections.Generic;
using UnityEngine;


public class TwoMatchesCupMatchDayBehaviour : MatchDayBehaviourBase
{
    [SerializeField]
    private StoryMatchDayScoreboardBehaviour userMatch;
    [SerializeField]
    private Transform matchDaysHolder;

    private List<StoryCupMatch>[] matchDaysList;
    private List<StoryCupMatch> currentMatchDay;

    public override void Init(Dictionary<string, object> competitionStatus)
    {
        type = StoryTrophyInfo.competition_type.cup;
        List<object> matchDaysInfo = competitionStatus["matches"] as List<object>;
        // "lastPhase" wins when both keys exist.
        int matchesPlayed = competitionStatus.ContainsKey("lastPhase")
            ? System.Convert.ToInt32(competitionStatus["lastPhase"])
            : System.Convert.ToInt32(competitionStatus["actualPhase"]);

        initMatchDayIndex = matchesPlayed;
        // The index is clamped to the last phase: with 4 phases and phase 4 it becomes 3, while
        // initMatchDayIndex keeps 4.
        currentMatchDayIndex = (matchesPlayed < matchDaysInfo.Count) ? matchesPlayed : matchDaysInfo.Count - 1;

        matchDaysList = new List<StoryCupMatch>[matchDaysInfo.Count];
        for (int i = 0; i < matchDaysInfo.Count; i++)
        {
            List<object> matchesInfo = matchDaysInfo[i] as List<object>;
            matchDaysList[i] = new List<StoryCupMatch>();

            for (int j = 0; j < matchesInfo.Count; j++)
            {
                Dictionary<string, object> info = matchesInfo[j] as Dictionary<string, object>;
                StoryCupMatch match = new StoryCupMatch(info, StoryTrophyInfo.competition_type.cup, i);

                // The null check keeps an already set rival, so only the first player match of the
                // current phase can set it.
                if (UserRival == null && (currentMatchDayIndex == i && match.IsPlayerMatch))
                {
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
        ClearHolder();
        currentMatchDay = matchDaysList[currentMatchDayIndex];
        // The player's matches are held back, so their extra rows are spawned after every other
        // match's row.
        List<StoryCupMatch> userMatches = new List<StoryCupMatch>();

        StoryCupMatch match;
        for (int i = 0; i < currentMatchDay.Count; i++)
        {
            match = currentMatchDay[i];

            if (match.IsPlayerMatch)
            {
                userMatches.Add(match);
            }
            else
            {
                StoryMatchDayScoreboardBehaviour.InstantateNew(match, matchDaysHolder);
            }
        }

        StoryCupMatch userMatch = null;

        StoryCupMatch firstLoserMatch = null;

        bool searchNotPlayedMatch = false;

        // The loop stops at the first unplayed player match.
        for (int i = 0; i < userMatches.Count && !searchNotPlayedMatch; i++)
        {
            userMatch = userMatches[i];
            if (userMatch.Result[0].MatchResult == Enums.match_result.not_played)
            {
                searchNotPlayedMatch = true;
                firstLoserMatch = userMatch;
            }
        }

        // If every player match is played, the last one is used. If the phase has no player match,
        // none is chosen.
        if (firstLoserMatch == null && userMatches.Count > 0)
        {
            firstLoserMatch = userMatches[userMatches.Count - 1];
        }

        // The match is compared by reference, so only the chosen one goes into the fixed
        // scoreboard.
        for (int i = 0; i < userMatches.Count; i++)
        {
            if (userMatches[i] == firstLoserMatch)
            {
                this.userMatch.Init(firstLoserMatch);
            }
            else
            {
                StoryMatchDayScoreboardBehaviour.InstantateNew(userMatches[i], matchDaysHolder);
            }
        }
    }

    private void ClearHolder()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
        // runs.
        for (int i = 0; i < matchDaysHolder.childCount; i++)
        {
            Destroy(matchDaysHolder.GetChild(i).gameObject);
        }
    }
}
