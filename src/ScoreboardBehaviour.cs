using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match scoreboard: the minute, each team's goals and, once the match is over, the result in
/// the label that shows the start and the second half.
/// </summary>
public class ScoreboardBehaviour : MonoBehaviour
{
    [SerializeField]
    Text team1GoalsText;
    [SerializeField]
    Text team2GoalsText;
    [SerializeField]
    Text minuteText;

    Text headerLabel;

    void Awake()
    {
        headerLabel = transform.FindChild("Mask/Background/StartGameLabel").GetComponent<Text>();
        SetScore(0, 0);
        Minute = 0;
    }

    public int Minute
    {
        set { minuteText.text = value.ToString("00") + "'"; }
    }

    public void SetScore(int team1Goals, int team2Goals)
    {
        team1GoalsText.text = team1Goals.ToString();
        team2GoalsText.text = team2Goals.ToString();
    }

    public void ShowResult(string result)
    {
        headerLabel.text = result.ToUpper();
    }
}
