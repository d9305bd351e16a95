/*
 * Shows one match score as two coloured labels, or in missed mode as win and loss symbols, with an
 * option to swap sides. SetValues records the mode so that OnEnable toggles the labels off and on
 * only while they are in use.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StoryScoreboardBehaviour : MonoBehaviour {

    [SerializeField] private TextMeshProUGUI resultHomeLabel = null;
    [SerializeField] private TextMeshProUGUI resultAwayLabel = null;
    [SerializeField] private Image[] homeSymbols = null;
    [SerializeField] private Image[] awaySymbols = null;

    private bool missed;

    private void Awake() {
        missed = false;
    }

    /// <summary>
    /// In missed mode the labels stay disabled, as SetValues left them.
    /// </summary>
    private void OnEnable() {
        if(!missed) {
            resultHomeLabel.enabled = false;
            resultHomeLabel.enabled = true;
            resultAwayLabel.enabled = false;
            resultAwayLabel.enabled = true;
        }
    }

    public void SetValues(string homeGoals, string awayGoals, Enums.match_result result, bool missed = false, bool invert = false) {
        bool wasActive;
        // Clearing needs at least two symbols on each side whenever both arrays are non-empty.
        if(homeSymbols.Length > 0 && awaySymbols.Length > 0) {
            wasActive = homeSymbols[0].enabled = homeSymbols[1].enabled = false;
            wasActive = awaySymbols[0].enabled = awaySymbols[1].enabled = false;
        }

        if (!missed) {
            // With invert the away figures show on the home label. Example: "3" to "1" with
            // home_wins and invert true shows "1" in red on the home label and "3" in green on the
            // away label.
            resultHomeLabel.text = invert ? awayGoals : homeGoals;
            resultAwayLabel.text = invert ? homeGoals : awayGoals;
            if (result == Enums.match_result.home_wins) {
                resultHomeLabel.color = (invert) ? Color.red : Color.green;
                resultAwayLabel.color = (invert) ? Color.green : Color.red;
            } else if (result == Enums.match_result.away_wins) {
                resultHomeLabel.color = (invert) ? Color.green : Color.red;
                resultAwayLabel.color = (invert) ? Color.red : Color.green;
            } else {
                resultHomeLabel.color = Color.grey;
                resultAwayLabel.color = Color.grey;
            }
        } else {
            resultHomeLabel.enabled = false;
            resultAwayLabel.enabled = false;
            // Missed mode lights one symbol per side: homeSymbols[0] and awaySymbols[1] for an
            // away win, homeSymbols[1] and awaySymbols[0] for a home win, swapped by invert; a tie
            // lights none.
            homeSymbols[0].enabled = awaySymbols[1].enabled = wasActive = !invert ? (result == Enums.match_result.away_wins) : (result == Enums.match_result.home_wins);
            homeSymbols[1].enabled = awaySymbols[0].enabled = wasActive = !invert ? (result == Enums.match_result.home_wins) : (result == Enums.match_result.away_wins);
        }
        this.missed = missed;
    }
}
