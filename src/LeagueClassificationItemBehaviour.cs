/*
 * Builds one row of a league standings table from a dictionary of stats and a position supplied by
 * the caller. InstantiateNew loads the "LeagueClassificationItem" prefab from Resources, parents
 * it under the given transform and calls Init on its LeagueClassificationItemBehaviour. If the
 * object or that component is missing, it returns null and Init never runs. Init chooses between a
 * cached story team and the account's own team for the name and crest, then writes every numeric
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LeagueClassificationItemBehaviour : MonoBehaviour
{

    [SerializeField]
    private GameObject maskUser;

    [SerializeField]
    private CrestVisualBehaviour visualCrestUser;
    [SerializeField]
    private CrestVisualBehaviour visualCrestBot;

    [SerializeField]
    private Text positionLabel;

    [SerializeField]
    private Text teamNameLabel;

    [SerializeField]
    private Text playedMatchesLabel;
    [SerializeField]
    private Text wonMatchesLabel;
    [SerializeField]
    private Text tiedMatchesLabel;
    [SerializeField]
    private Text lostMatchesLabel;

    [SerializeField]
    private Text goalsForLabel;
    [SerializeField]
    private Text goalsAgainstLabel;
    [SerializeField]
    private Text goalAverageLabel;
    [SerializeField]
    private Text pointsLabel;
    

    public static LeagueClassificationItemBehaviour InstantiateNew(Dictionary<string, object> info, int position, Transform parent)
    {
        LeagueClassificationItemBehaviour result = null;
        GameObject obj = Instantiate(Resources.Load("LeagueClassificationItem")) as GameObject;

        if (obj != null)
        {
            // SetParent keeps the world position by default, so the local position and scale are
            // reset afterwards to put the row at the parent's origin at unit scale.
            obj.transform.SetParent(parent);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            result = obj.GetComponent<LeagueClassificationItemBehaviour>();

            if (result != null)
            {
                result.Init(info, position);
            }
        }

        return result;
    }

    private void Init(Dictionary<string, object> info, int position)
    {
        string name;
        Crest crest;

        // "idUser" must hold a string, or this cast throws.
        string id = (string)info["idUser"];

        // Any id that is not a cached story team is treated as the player. The row then shows the
        // account's name and crest rather than anything read from info, and the user mask is
        // shown.
        if (CacheBehaviour.Instance.StoryTeams.ContainsKey(id))
        {
            UserStory team = CacheBehaviour.Instance.StoryTeams[id];
            name = team.TeamName;
            crest = team.Crest;
            maskUser.SetActive(false);
            visualCrestBot.gameObject.SetActive(true);
            visualCrestBot.DrawCrest(crest);
            visualCrestUser.gameObject.SetActive(false);
        }
        else
        {
            name = Account.Instance.TeamName;
            crest = Account.Instance.Crest;
            maskUser.SetActive(true);
            visualCrestUser.gameObject.SetActive(true);
            visualCrestUser.DrawCrest(crest);
            visualCrestBot.gameObject.SetActive(false);
        }

        teamNameLabel.text = name;



        // Convert.ToInt32 accepts any boxed numeric type, so these values need not be stored as
        // int. A missing key throws KeyNotFoundException.
        string playedMatches = System.Convert.ToInt32(info["matchesPlayed"]).ToString();

        string wonMatches = System.Convert.ToInt32(info["win"]).ToString();

        string lostMatches = System.Convert.ToInt32(info["lose"]).ToString();

        string tiedMatches = System.Convert.ToInt32(info["draw"]).ToString();



        int goalsFor = System.Convert.ToInt32(info["goalsFor"]);

        int goalsAgainst = System.Convert.ToInt32(info["goalsAgainst"]);

        // Goal difference can be negative: 12 for and 15 against gives -3, shown as "-3".
        int goalAverage = goalsFor - goalsAgainst;

        string goalsForValue = goalsFor.ToString();

        string goalsAgainstValue = goalsAgainst.ToString();

        string goalAverageValue = goalAverage.ToString();



        string points = System.Convert.ToInt32(info["points"]).ToString();



        playedMatchesLabel.text = playedMatches;

        wonMatchesLabel.text = wonMatches;

        lostMatchesLabel.text = lostMatches;

        tiedMatchesLabel.text = tiedMatches;



        goalsForLabel.text = goalsForValue;

        goalsAgainstLabel.text = goalsAgainstValue;

        goalAverageLabel.text = goalAverageValue;



        pointsLabel.text = points;



        // The position comes from the caller and is not read from info.
        positionLabel.text = position.ToString();

    }
}
