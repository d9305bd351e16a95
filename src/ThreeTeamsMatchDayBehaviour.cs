/*
 * Shows a three-team group's match days one match at a time in a single scoreboard. Init reads the
 * three matches and takes the first unplayed one as both the current and the initial day, taking
 * the player's rival from it. If the last match has been played, the current day moves to the last
 * match. DisplayMatchDay draws the match at currentMatchDayIndex.
 */
using System.Collections.Generic;
using UnityEngine;


public class ThreeTeamsMatchDayBehaviour : MatchDayBehaviourBase
{
    [SerializeField]
    private StoryMatchDayScoreboardBehaviour matchDayScoreboard;

    private List<StoryMatch> matchesList;

    public override void Init(Dictionary<string, object> competitionStatus)
    {
        type = StoryTrophyInfo.competition_type.three_teams;

        Dictionary<string, object> firstMatchInfo = competitionStatus["match1"] as Dictionary<string, object>;
        // As in the classification panel, the second slot reads "match3" and the third reads
        // "match2".
        Dictionary<string, object> secondMatchInfo = competitionStatus["match3"] as Dictionary<string, object>;
        Dictionary<string, object> thirdMatchInfo = competitionStatus["match2"] as Dictionary<string, object>;

        StoryMatch firstMatch = new StoryMatch(firstMatchInfo, StoryTrophyInfo.competition_type.three_teams);
        StoryMatch secondMatch = new StoryMatch(secondMatchInfo, StoryTrophyInfo.competition_type.three_teams);
        StoryMatch thirdMatch = new StoryMatch(thirdMatchInfo, StoryTrophyInfo.competition_type.three_teams);

        matchesList = new List<StoryMatch>()
        {
            firstMatch,
            secondMatch,
            thirdMatch
        };

        int i = 0;
        bool end = false;
        // The end flag stops the loop at the first match whose first result is not_played.
        for (; i < matchesList.Count && !end; i++)
        {
            if (matchesList[i].Result[0].MatchResult == Enums.match_result.not_played)
            {
                currentMatchDayIndex = i;
                initMatchDayIndex = currentMatchDayIndex;
                end = true;

                // A rival that is already set is kept.
                if (UserRival == null)
                    UserRival = matchesList[i].HomeTeam == Account.Instance.UserMe
                        ? matchesList[i].AwayTeam
                        : matchesList[i].HomeTeam;
            }
        }

        // With results played, not_played and played, the loop picks index 1, but this line moves
        // the current day to 2 because the last match is played.
        currentMatchDayIndex = (matchesList[matchesList.Count - 1].Result[0].MatchResult != Enums.match_result.not_played) ? (matchesList.Count - 1) : currentMatchDayIndex;

        matchDaysNumber = matchesList.Count;
        DisplayMatchDay();
    }

    protected override void DisplayMatchDay()
    {
        matchDayScoreboard.Init(matchesList[currentMatchDayIndex]);
    }
}
