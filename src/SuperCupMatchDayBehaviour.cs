/*
 * Shows one cup match day at a time. The user's current match goes on the fixed userMatch
 * scoreboard, and every other match becomes a board created under matchDaysHolder. Init reverses
 * the "matches" list and turns each match day into single-leg SuperCupMatchInfo objects. It also
 * picks the starting day from "actualPhase" through the index fields inherited from
 * MatchDayBehaviourBase. DisplayMatchDay then clears the holder and rebuilds it for
 * currentMatchDayIndex, so it can be called again whenever that index changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SuperCupMatchDayBehaviour : MatchDayBehaviourBase
{
    #region INSPECTOR_FIELDS

    [SerializeField]
    private StoryMatchDayScoreboardBehaviour userMatch;

    [SerializeField]
    private Transform matchDaysHolder;

    #endregion

    #region FIELDS

    private List<SuperCupMatchInfo>[] matchDaysList;

    private List<SuperCupMatchInfo> currentMatchDay;

    #endregion

    #region METHODS

    public override void Init(Dictionary<string, object> competitionStatus)
    {
        type = StoryTrophyInfo.competition_type.cup;

        List<object> matches = (List<object>)competitionStatus["matches"];
        List<object> matchDaysListReverse = new List<object>();
        for (int i = 0; i < matches.Count; i++)
        {
            // Inserting each day at the front reverses the list, so the last match day in the
            // status ends up at index 0.
            matchDaysListReverse.Insert(0, matches[i]);
        }

        int actualPhase = Convert.ToInt32(competitionStatus["actualPhase"]);
        // Example with 4 days: actualPhase 1 gives 3 and actualPhase 4 gives 0. actualPhase 0
        // gives 4, which the next line clamps to 3 while initMatchDayIndex keeps 4.
        int index = Mathf.Abs(actualPhase - matchDaysListReverse.Count);
        initMatchDayIndex    = index;
        currentMatchDayIndex = index < matchDaysListReverse.Count ? index : matchDaysListReverse.Count - 1;

        matchDaysList               = new List<SuperCupMatchInfo>[matchDaysListReverse.Count];
        for (int i = 0; i < matchDaysListReverse.Count; i++)
        {
            List<object> matchDay = (List<object>)matchDaysListReverse[i];
            matchDaysList[i]      = new List<SuperCupMatchInfo>();

            for (int j = 0; j < matchDay.Count; j++)
            {
                Dictionary<string, object> matchInfo = (Dictionary<string, object>)matchDay[j];
                // The match's phase is its position in the reversed list, and false selects
                // single-match parsing.
                SuperCupMatchInfo match              = new SuperCupMatchInfo(matchInfo, i, false);
                matchDaysList[i].Add(match);
            }
        }

        // DisplayMatchDay repeats this lookup from currentMatchDayIndex on every redraw.
        currentMatchDay  = matchDaysList[currentMatchDayIndex];
        matchDaysNumber  = matchDaysListReverse.Count;

        DisplayMatchDay();
    }

    protected override void DisplayMatchDay()
    {
        ClearHolder();

        currentMatchDay = matchDaysList[currentMatchDayIndex];

        List<SuperCupMatchInfo> playerMatches = new List<SuperCupMatchInfo>();
        // Boards for other teams' matches are created first, in list order. Player matches are
        // held back so one of them can go on userMatch.
        for (int i = 0; i < currentMatchDay.Count; i++)
        {
            SuperCupMatchInfo match = currentMatchDay[i];
            if (match.IsPlayerMatch)
            {
                playerMatches.Add(match);
            }
            else
            {
                StoryMatchDayScoreboardBehaviour.InstantateNew(match, matchDaysHolder);
            }
        }

        SuperCupMatchInfo userMatchNotPlayed = null;
        SuperCupMatchInfo user               = null;
        bool found                           = false;
        for (int i = 0; i < playerMatches.Count && !found; i++)
        {
            user = playerMatches[i];
            // SetCupMatch always fills Result[0], so the first leg is read here. The first
            // unplayed player match is chosen and the loop stops.
            if (user.Result[0].MatchResult == Enums.match_result.not_played)
            {
                found              = true;
                userMatchNotPlayed = user;
            }
        }

        if (userMatchNotPlayed == null && playerMatches.Count > 0)
        {
            // If every player match has been played, the last one is shown on the user board. A
            // phase with no player match leaves the user board as it was.
            userMatchNotPlayed = playerMatches[playerMatches.Count - 1];
        }

        // Only the chosen match goes on userMatch. Any other player matches get ordinary boards
        // after the non-player ones.
        for (int i = 0; i < playerMatches.Count; i++)
        {
            if (playerMatches[i] == userMatchNotPlayed)
            {
                userMatch.Init(userMatchNotPlayed);
            }
            else
            {
                StoryMatchDayScoreboardBehaviour.InstantateNew(playerMatches[i], matchDaysHolder);
            }
        }
    }

    private void ClearHolder()
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount and the child
        // indices stay stable while this loop runs.
        for (int i = 0; i < matchDaysHolder.childCount; i++)
        {
            Destroy(matchDaysHolder.GetChild(i).gameObject);
        }
    }

    #endregion
}
