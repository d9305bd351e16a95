/*
 * Lays out a two-sided cup bracket and its final from the competition status. Init reads the
 * "phases" dictionary and reverses its order. The phase enumerated first becomes the final, and
 * every other phase is split between the left and right panels. ShowRound then binds each side's
 * rounds to the round panels found under that side, by index. The first match of the final phase
 * goes to the final scoreboard. The inspector panels and scoreboard must be assigned before Init
 * runs, since it reads their children straight away.
 */
using System.Collections.Generic;
using UnityEngine;

public class SuperCupClassificationBehaviour : ClassificationBehaviourBase
{
    #region INSPECTOR_FIELDS

    [SerializeField]
    private GameObject leftPanel;

    [SerializeField]
    private GameObject rightPanel;

    [SerializeField]
    private StoryMatchDayScoreboardBehaviour finalScoreboard;

    #endregion

    #region FIELDS

    /// <summary>
    /// Round panels under each side, in hierarchy order; ShowRound pairs panel i with round i of
    /// the matching match array.
    /// </summary>
    private CupRoundPanelBehaviour[] leftRoundsList;

    private CupRoundPanelBehaviour[] rightRoundsList;

    /// <summary>
    /// One list per bracket round, indexed like roundsList without its last entry; left holds the
    /// first half of each round's matches and right holds the rest.
    /// </summary>
    private List<SuperCupMatchInfo>[] cupMatchesLeft;

    private List<SuperCupMatchInfo>[] cupMatchesRight;

    #endregion

    #region METHODS

    public override void Init(Dictionary<string, object> competitionStatus)
    {
        // Passing true includes inactive children, so hidden round panels still count in
        // ShowRound's length check.
        leftRoundsList  = leftPanel.GetComponentsInChildren<CupRoundPanelBehaviour>(true);
        rightRoundsList = rightPanel.GetComponentsInChildren<CupRoundPanelBehaviour>(true);

        Dictionary<string, object> phasesInfo = (Dictionary<string, object>)competitionStatus["phases"];
        List<object> roundsList               = new List<object>();
        foreach (KeyValuePair<string, object> kvp in phasesInfo)
        {
            // Inserting at the front reverses the enumeration order: phases enumerated as A, B, C
            // end up as C, B, A, so A becomes the final.
            roundsList.Insert(0, kvp.Value);
        }

        // Every entry but the last is a bracket round, so a single phase gives zero bracket rounds
        // and only the final is filled.
        int numRounds  = roundsList.Count - 1;

        cupMatchesLeft  = new List<SuperCupMatchInfo>[numRounds];
        cupMatchesRight = new List<SuperCupMatchInfo>[numRounds];

        for (int i = 0; i < roundsList.Count - 1; i++)
        {
            cupMatchesLeft[i]                     = new List<SuperCupMatchInfo>();
            cupMatchesRight[i]                    = new List<SuperCupMatchInfo>();
            List<SuperCupMatchInfo> left          = cupMatchesLeft[i];
            List<SuperCupMatchInfo> right         = cupMatchesRight[i];
            List<object> round                    = (List<object>)roundsList[i];

            // Example: 4 matches give 2 per side. With 3 matches only the first goes left, because
            // left.Count < 1 holds once, and the other 2 go right.
            int numMatchesInPhase                 = round.Count / 2;
            for (int j = 0; j < round.Count; j++)
            {
                Dictionary<string, object> match = (Dictionary<string, object>)round[j];
                // The round index i becomes the match's phase, and true selects two-leg parsing.
                SuperCupMatchInfo matchInfo      = new SuperCupMatchInfo(match, i, true);
                if (left.Count < numMatchesInPhase)
                {
                    left.Add(matchInfo);
                }
                else
                {
                    right.Add(matchInfo);
                }
            }
        }

        ShowRound(cupMatchesLeft, leftRoundsList);
        ShowRound(cupMatchesRight, rightRoundsList);

        // Only element 0 of the final phase is read; any further matches in it are ignored.
        Dictionary<string, object> final = (Dictionary<string, object>)((List<object>)roundsList[roundsList.Count - 1])[0];
        SuperCupMatchInfo matchInfoFinal = new SuperCupMatchInfo(final, roundsList.Count - 1, true);

        finalScoreboard.Init(matchInfoFinal);
    }

    private void ShowRound(List<SuperCupMatchInfo>[] cupInfo, CupRoundPanelBehaviour[] cupScoreboards)
    {
        // When the counts differ, the mismatch is logged and no scoreboard on that side is
        // initialised.
        if (cupInfo.Length == cupScoreboards.Length)
        {
            for (int i = 0; i < cupInfo.Length; i++)
            {
                List<SuperCupMatchInfo> round                      = cupInfo[i];
                StoryMatchDayScoreboardBehaviour[] roundScoreboard = cupScoreboards[i].RoundScoreboards;
                // A round whose match count differs from its panel's scoreboard count is logged
                // and skipped, and the remaining rounds are still drawn.
                if (round.Count == roundScoreboard.Length)
                {
                    for (int j = 0; j < round.Count; j++)
                    {
                        SuperCupMatchInfo matchInfo             = round[j];
                        StoryMatchDayScoreboardBehaviour board  = roundScoreboard[j];
                        board.Init(matchInfo);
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

    #endregion
}
