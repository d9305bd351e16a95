/*
 * Each time it is enabled, draws the account's crest and shows the account team name on a tutorial
 * page.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialStoryUserCrest : MonoBehaviour
{
    [SerializeField]
    private Text teamNameLabel;
    [SerializeField]
    private CrestVisualBehaviour userCrest;

    private void OnEnable()
    {
        userCrest.DrawCrest(Account.Instance.Crest);
        teamNameLabel.text = Account.Instance.TeamName;
    }
}
