/*
 * Builds a match-day scoreboard row from the "MatchDayScoreboardItem" prefab and fills it from
 * either a StoryMatch or a SuperCupMatchInfo. Each Init hides all four team widgets and then shows
 * one per side. A player match uses the user widget for the player's team, other sides use the bot
 * widgets, and a null side gets an empty bot widget. Scores go to child StoryScoreboardBehaviour
 * components, one per result, and penalty markers follow each result. The super cup version also
 * marks the round winner.
 */
using UnityEngine;

public class StoryMatchDayScoreboardBehaviour : MonoBehaviour {

    /// <summary>
    /// User and bot variants of each side; after Init exactly one per side is shown.
    /// </summary>
    [SerializeField] private StoryMatchDayResultTeamBehaviour userHomeResult = null;
    [SerializeField] private StoryMatchDayResultTeamBehaviour userAwayResult = null;
    [SerializeField] private StoryMatchDayResultTeamBehaviour botHomeResult = null;
    [SerializeField] private StoryMatchDayResultTeamBehaviour botAwayResult = null;
    /// <summary>
    /// These penalty and winner markers are optional: the code touches each pair only when both
    /// objects are assigned.
    /// </summary>
    [SerializeField] private GameObject homeWonByPenaltiesGameObject = null;
    [SerializeField] private GameObject awayWonByPenaltiesGameObject = null;
    [SerializeField] private GameObject homeFinalWinner = null;
    [SerializeField] private GameObject awayFinalWinner = null;

    private StoryScoreboardBehaviour[] scoreboardBehaviour;

    /// <summary>
    /// Returns null when the prefab cannot be loaded as a GameObject or lacks this component; in
    /// the second case the instantiated object still stays under parent, uninitialised.
    /// </summary>
    public static StoryMatchDayScoreboardBehaviour InstantateNew(StoryMatch match, Transform parent) {
        StoryMatchDayScoreboardBehaviour instantiated = null;
        GameObject temp = GameObject.Instantiate(Resources.Load("MatchDayScoreboardItem")) as GameObject;
        if (temp != null) {
            // SetParent keeps the world position by default, so local position and scale are reset
            // afterwards to sit at the parent's origin at unit scale.
            temp.transform.SetParent(parent);
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
            instantiated = temp.GetComponent<StoryMatchDayScoreboardBehaviour>();
            if (instantiated != null) {
                instantiated.Init(match);
            }
        }
        return instantiated;
    }

    public static StoryMatchDayScoreboardBehaviour InstantateNew(SuperCupMatchInfo match, Transform parent) {
        StoryMatchDayScoreboardBehaviour instantiated = null;
        GameObject temp = GameObject.Instantiate(Resources.Load("MatchDayScoreboardItem")) as GameObject;
        if (temp != null) {
            temp.transform.SetParent(parent);
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
            instantiated = temp.GetComponent<StoryMatchDayScoreboardBehaviour>();
            if (instantiated != null) {
                instantiated.Init(match);
            }
        }
        return instantiated;
    }

    public void Init(StoryMatch matchToShow) {
        userHomeResult.Hide();
        userAwayResult.Hide();
        botHomeResult.Hide();
        botAwayResult.Hide();
        // GetComponentsInChildren also returns a component on this object itself and by default
        // skips inactive children. The result loop indexes this array by result, so it needs at
        // least as many entries as Result.
        scoreboardBehaviour = GetComponentsInChildren<StoryScoreboardBehaviour>();
        if (matchToShow.IsPlayerMatch) {
            if(matchToShow.HomeTeam != null) {
                // The player's side is recognised by comparing with Account.Instance.UserMe, which
                // StoryMatch assigns for the player's fixture.
                if(matchToShow.HomeTeam == Account.Instance.UserMe) {
                    userHomeResult.Show(matchToShow.HomeTeam.TeamName, matchToShow.HomeTeam.Crest);
                } else {
                    botHomeResult.Show(matchToShow.HomeTeam.TeamName, matchToShow.HomeTeam.Crest);
                }
            } else {
                // A null team still gets a visible placeholder, the bot widget's empty state.
                botHomeResult.ShowEmpty();
            }
            if (matchToShow.AwayTeam != null) {
                if (matchToShow.AwayTeam == Account.Instance.UserMe) {
                    userAwayResult.Show(matchToShow.AwayTeam.TeamName, matchToShow.AwayTeam.Crest);
                } else {
                    botAwayResult.Show(matchToShow.AwayTeam.TeamName, matchToShow.AwayTeam.Crest);
                }
            } else {
                botAwayResult.ShowEmpty();
            }
        } else {
            // Matches between two story teams use the bot widgets for both sides.
            if (matchToShow.HomeTeam != null) {
                botHomeResult.Show(matchToShow.HomeTeam.TeamName, matchToShow.HomeTeam.Crest);
            } else {
                botHomeResult.ShowEmpty();
            }
            if (matchToShow.AwayTeam != null) {
                botAwayResult.Show(matchToShow.AwayTeam.TeamName, matchToShow.AwayTeam.Crest);
            } else {
                botAwayResult.ShowEmpty();
            }
        }
        for(int i = 0; i < matchToShow.Result.Length; i++) {
            StoryMatch.StoryMatchResult result = matchToShow.Result[i];
            scoreboardBehaviour[i].SetValues(result.HomeGoals, result.AwayGoals, result.MatchResult);
            // Each iteration overwrites the same two markers, so with several results only the
            // last one's penalty flags remain visible.
            if(homeWonByPenaltiesGameObject != null && awayWonByPenaltiesGameObject != null) {
                homeWonByPenaltiesGameObject.SetActive(result.HomeWonByPenalties);
                awayWonByPenaltiesGameObject.SetActive(result.AwayWonByPenalties);
            }
        }
    }

    public void Init(SuperCupMatchInfo matchToShow) {
        userHomeResult.Hide();
        userAwayResult.Hide();
        botHomeResult.Hide();
        botAwayResult.Hide();
        scoreboardBehaviour = GetComponentsInChildren<StoryScoreboardBehaviour>();
        if (matchToShow.IsPlayerMatch) {
            if(matchToShow.HomeTeam != null) {
                // Here the player's side is identified by the team's IsUser flag rather than by
                // comparing with UserMe.
                if(matchToShow.HomeTeam.IsUser) {
                    userHomeResult.Show(matchToShow.HomeTeam.TeamName, matchToShow.HomeTeam.Crest);
                } else {
                    botHomeResult.Show(matchToShow.HomeTeam.TeamName, matchToShow.HomeTeam.Crest);
                }
            } else {
                botHomeResult.ShowEmpty();
            }
            if (matchToShow.AwayTeam != null) {
                if (matchToShow.AwayTeam.IsUser) {
                    userAwayResult.Show(matchToShow.AwayTeam.TeamName, matchToShow.AwayTeam.Crest);
                } else {
                    botAwayResult.Show(matchToShow.AwayTeam.TeamName, matchToShow.AwayTeam.Crest);
                }
            } else {
                botAwayResult.ShowEmpty();
            }
        } else {
            if (matchToShow.HomeTeam != null) {
                botHomeResult.Show(matchToShow.HomeTeam.TeamName, matchToShow.HomeTeam.Crest);
            } else {
                botHomeResult.ShowEmpty();
            }
            if (matchToShow.AwayTeam != null) {
                botAwayResult.Show(matchToShow.AwayTeam.TeamName, matchToShow.AwayTeam.Crest);
            } else {
                botAwayResult.ShowEmpty();
            }
        }
        for (int i = 0; i < matchToShow.Result.Length; i++) {
            SuperCupUserRoundInfo.CupMatchResult result = matchToShow.Result[i];
            // The super cup result also passes Missed, which switches the scoreboard to its symbol
            // display.
            scoreboardBehaviour[i].SetValues(result.HomeGoals, result.AwayGoals, result.MatchResult, result.Missed);
            if (homeWonByPenaltiesGameObject != null && awayWonByPenaltiesGameObject != null) {
                homeWonByPenaltiesGameObject.SetActive(result.HomeWonByPenalties);
                awayWonByPenaltiesGameObject.SetActive(result.AwayWonByPenalties);
            }
        }
        // Only home_won or away_won light a marker; any other round result turns both off.
        if( homeFinalWinner != null && awayFinalWinner != null) {
            homeFinalWinner.SetActive(matchToShow.RoundResult == SuperCupMatchInfo.round_result_t.home_won);
            awayFinalWinner.SetActive(matchToShow.RoundResult == SuperCupMatchInfo.round_result_t.away_won);
        }
    }
}
