/*
 * Shows the player's own team summary next to a fixed set of rival rows. Awake collects the rival
 * rows from child objects. Start copies crest, name, level, rate and tickets from the account
 * singleton. SetRivals later receives the server's rival list, and FinishLabel receives the
 * countdown text written by the ranking panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingChallengeBehaviour : MonoBehaviour
{
    [SerializeField]
    private Text userTeamNameLabel;
    [SerializeField]
    private Text userLevelLabel;
    [SerializeField]
    private Text userTeamValueLabel;
    [SerializeField]
    private Text ticketsLabel;
    [SerializeField]
    private Text finishLabel;
    [SerializeField]
    private CrestVisualBehaviour visualCrest;

    private RankingRivalBehaviour[] rivalComponents;

    public string FinishLabel
    {
        set
        {
            finishLabel.text = value;
        }
    }

    private void Awake()
    {
        // The number of rival rows comes from the child hierarchy, and SetRivals maps rivals to
        // rows by index.
        rivalComponents = GetComponentsInChildren<RankingRivalBehaviour>();
    }

    private void Start()
    {
        int teamRate = Account.Instance.TeamRate;
        int level = Account.Instance.Level;
        string teamName = Account.Instance.TeamName;
        int tickets = Account.Instance.Tickets;
        visualCrest.DrawCrest(Account.Instance.Crest);
        userTeamNameLabel.text = Account.Instance.TeamName;
        userLevelLabel.text = level.ToString();
        userTeamValueLabel.text = teamRate.ToString();
        ticketsLabel.text = tickets.ToString();
    }

    public void SetRivals(List<object> rivals, Action onDone)
    {
        // Rows are filled only when there is at least one rival per row. A shorter list leaves
        // every row unchanged, and extra entries are ignored.
        if (rivals.Count >= rivalComponents.Length)
        {
            for (int i = 0; i < rivalComponents.Length; i++)
            {
                Dictionary<string, object> rivalDictionary = (Dictionary<string, object>)rivals[i];
                rivalComponents[i].ShowValues(rivalDictionary);
            }
        }
        // Runs whether or not rows were filled, so the caller can always continue.
        onDone?.Invoke();
    }
}
