/*
 * Draws a knockout bracket. Every phase except the last is split into left and right halves on two
 * panels, and the last phase is shown as the final. Init collects each side's round panels,
 * including inactive ones, parses each phase into StoryCupMatch lists and sends the first half of
 * each phase left and the rest right. It then calls ShowRound for each side and fills the final
 * scoreboard from the first entry of the last phase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TwoMatchesCupClassificationBehaviour : ClassificationBehaviourBase
{
    [SerializeField]
    private GameObject leftPanel;
    [SerializeField]
    private GameObject rightPanel;

    [SerializeField]
    private StoryMatchDayScoreboardBehaviour finalScoreboard;

    private CupRoundPanelBehaviour[] leftRoundsList;
    private CupRoundPanelBehaviour[] rightRoundsList;

    private List<StoryCupMatch>[] cupMatchesLeft;

    private List<StoryCupMatch>[] cupMatchesRight;

    public override void Init(Dictionary<string, object> competitionStatus)
    {
        leftRoundsList = leftPanel.GetComponentsInChildren<CupRoundPanelBehaviour>(true);
        rightRoundsList = rightPanel.GetComponentsInChildren<CupRoundPanelBehaviour>(true);

        List<object> cupInfo = competitionStatus["phases"] as List<object>;

        // The last phase is the final, so it is left out of the side rounds.
        int roundsNumber = cupInfo.Count - 1;

        cupMatchesLeft = new List<StoryCupMatch>[roundsNumber];
        cupMatchesRight = new List<StoryCupMatch>[roundsNumber];

        for (int i = 0; i < cupInfo.Count - 1; i++)
        {
            List<StoryCupMatch> left, right;
            cupMatchesLeft[i] = left = new List<StoryCupMatch>();
            cupMatchesRight[i] = right = new List<StoryCupMatch>();

            List<object> currentRoundInfo = cupInfo[i] as List<object>;
            // Integer division rounds down: 5 matches give 2 on the left and 3 on the right, while
            // 4 give 2 and 2.
            int currentRoundHalfMatches = (currentRoundInfo.Count/ 2);

            for (int j = 0; j < currentRoundInfo.Count; j++)
            {
                Dictionary<string, object> matchInfo = currentRoundInfo[j] as Dictionary<string, object>;
                StoryCupMatch match = new StoryCupMatch(matchInfo, StoryTrophyInfo.competition_type.two_match_cup, i);

                if (left.Count < currentRoundHalfMatches)
                {
                    left.Add(match);
                }
                else
                {
                    right.Add(match);
                }
            }
        }

        ShowRound(cupMatchesLeft, leftRoundsList);
        ShowRound(cupMatchesRight, rightRoundsList);

        List<object> finalInfo = cupInfo[cupInfo.Count - 1] as List<object>;

        Dictionary<string, object> competitionInfo = finalInfo[0] as Dictionary<string, object>;
        // The final is built with the cup type and the last phase index, unlike the rounds above.
        StoryCupMatch final = new StoryCupMatch(competitionInfo, StoryTrophyInfo.competition_type.cup, cupInfo.Count - 1);

        finalScoreboard.Init(final);
    }

    private void ShowRound(List<StoryCupMatch>[] cupInfo, CupRoundPanelBehaviour[] cupScoreboards)
    {
        // Panel i shows round i, taking panels in the order GetComponentsInChildren returns them.
        // If the counts differ, nothing on this side is drawn.
        if (cupInfo.Length == cupScoreboards.Length)
        {
            for (int i = 0; i < cupInfo.Length; i++)
            {
                List<StoryCupMatch> roundMatches = cupInfo[i];
                StoryMatchDayScoreboardBehaviour[] scoreboards = cupScoreboards[i].RoundScoreboards;

                // A round whose match count differs from its scoreboards is skipped and logged,
                // and the other rounds are still drawn.
                if (roundMatches.Count == scoreboards.Length)
                {
                    for (int j = 0; j < roundMatches.Count; j++)
                    {
                        StoryCupMatch match = roundMatches[j];
                        StoryMatchDayScoreboardBehaviour scoreboard = scoreboards[j];

                        scoreboard.Init(match);
                    }
                }
                else
                {
                    Debug.LogError("MATCHS NUMBER MISMATCH IN ROUND " + i);
                }
            }
        }
        else
        {
            Debug.LogError("ROUNDS NUMBER MISMATCH");
        }
    }
}
