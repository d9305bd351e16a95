/*
 * Fills a three-team group panel with the crest, name and standing of the player and two rivals,
 * the scores of the three matches and a penalties marker. Init builds the per-role lists of
 * crests, labels and markers and maps each "idUser" in "clasification" to a 1-based position. It
 * then reads the three matches, takes the rivals from the player's matches, fills the scoreboards
 * and calls SetUserInfo for each player. SetUserInfo indexes every list by the player_rol value,
 * so each list must keep the order user, rival1, rival2 to match the enum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ThreeTeamsClassificationBehaviour : ClassificationBehaviourBase
{
    [SerializeField]
    private CrestVisualBehaviour[] userCrest;
    [SerializeField]
    private CrestVisualBehaviour[] rival1Crest;
    [SerializeField]
    private CrestVisualBehaviour[] rival2Crest;

    [SerializeField]
    private Text userNameLabel;
    [SerializeField]
    private Text rival1NameLabel;
    [SerializeField]
    private Text rival2NameLabel;

    [SerializeField]
    private Text userPositionLabel;
    [SerializeField]
    private Text rival1PositionLabel;
    [SerializeField]
    private Text rival2PositionLabel;

    [SerializeField]
    private Button playButton;
    
    [SerializeField]
    private List<StoryScoreboardBehaviour> scoreboardListNormal;
    [SerializeField]
    private List<StoryScoreboardBehaviour> scoreboardListInverse;

    [SerializeField]
    private GameObject penaltiesUser;
    [SerializeField]
    private GameObject penaltiesRival1;
    [SerializeField]
    private GameObject penaltiesRival2;

    private List<CrestVisualBehaviour[]> visualCrests;

    private List<Text> nameLabels;
    private List<Text> positionLabels;

    private List<GameObject> penaltiesList;

    private Dictionary<string, int> positions;
    
    private List<StoryMatch> matchesList;
    private ThreeTeamsPlayer[] players;
    
    public override void Init(Dictionary<string, object> competitionStatus)
    {
        // These lists are built on the first Init only, and later calls reuse them.
        if (visualCrests == null)
            visualCrests = new List<CrestVisualBehaviour[]>()
        {
            userCrest, rival1Crest, rival2Crest
        };

        if (nameLabels == null)
            nameLabels = new List<Text>()
        {
            userNameLabel, rival1NameLabel, rival2NameLabel
        };

        if (positionLabels == null)
            positionLabels = new List<Text>()
        {
            userPositionLabel, rival1PositionLabel, rival2PositionLabel
        };
            
        if(penaltiesList == null)
            penaltiesList = new List<GameObject>()
        {
            penaltiesUser, penaltiesRival1, penaltiesRival2
        };

        // All markers are hidden first, so a marker from an earlier Init never stays visible.
        for (int i = 0; i < penaltiesList.Count; i++)
        {
            penaltiesList[i].SetActive(false);
        }
        Dictionary<string, object> firstMatchInfo = competitionStatus["match1"] as Dictionary<string, object>;
        // The second slot reads "match3" and the third reads "match2". This order decides which
        // scoreboard pair each match fills below.
        Dictionary<string, object> secondMatchInfo = competitionStatus["match3"] as Dictionary<string, object>;
        Dictionary<string, object> thirdMatchInfo = competitionStatus["match2"] as Dictionary<string, object>;

        List<object>clasification=competitionStatus["clasification"] as List<object>;
        positions = new Dictionary<string, int>();

        for (int i = 0; i < clasification.Count; i++)
        {
            Dictionary<string, object> info = clasification[i] as Dictionary<string, object>;
            string id = (string)info["idUser"];

            // Positions follow list order, so the third entry gets 3. A repeated id makes Add
            // throw.
            positions.Add(id, i + 1);
        }
        StoryMatch firstMatch = new StoryMatch(firstMatchInfo, StoryTrophyInfo.competition_type.three_teams);
        StoryMatch secondMatch = new StoryMatch(secondMatchInfo, StoryTrophyInfo.competition_type.three_teams);
        StoryMatch thirdMatch = new StoryMatch(thirdMatchInfo, StoryTrophyInfo.competition_type.three_teams);

        matchesList = new List<StoryMatch> ()
        {
            firstMatch, secondMatch, thirdMatch
        };

        players = new ThreeTeamsPlayer[matchesList.Count];
        // The player's position is looked up by Account.Instance.Id, which must appear in
        // "clasification".
        players[0] = new ThreeTeamsPlayer (Account.Instance.Crest, Account.Instance.TeamName, ThreeTeamsPlayer.player_rol.user, positions[Account.Instance.Id]);
        for (int i = 0; i < matchesList.Count; i++)
        {
            if (matchesList[i].IsPlayerMatch)
            {
                // The rival is the side that is not UserMe, and its position is found through its
                // UserStory Id.
                int rivalPosition = matchesList[i].HomeTeam == Account.Instance.UserMe
                    ? positions[(matchesList[i].AwayTeam as UserStory).Id]
                    : positions[(matchesList[i].HomeTeam as UserStory).Id];

                // The first player match found yields rival1. Any later player match writes
                // rival2.
                if (players[1] == null)
                {
                    players[1] = matchesList[i].HomeTeam == Account.Instance.UserMe
                        ? new ThreeTeamsPlayer(matchesList[i].AwayTeam.Crest, matchesList[i].AwayTeam.TeamName, ThreeTeamsPlayer.player_rol.rival1, rivalPosition)
                        : new ThreeTeamsPlayer(matchesList[i].HomeTeam.Crest, matchesList[i].HomeTeam.TeamName, ThreeTeamsPlayer.player_rol.rival1, rivalPosition);
                }
                else
                {
                    players[2] = matchesList[i].HomeTeam == Account.Instance.UserMe
                    ? new ThreeTeamsPlayer(matchesList[i].AwayTeam.Crest, matchesList[i].AwayTeam.TeamName, ThreeTeamsPlayer.player_rol.rival2, rivalPosition)
                    : new ThreeTeamsPlayer(matchesList[i].HomeTeam.Crest, matchesList[i].HomeTeam.TeamName, ThreeTeamsPlayer.player_rol.rival2, rivalPosition);
                }
            }
        }
        // The loop runs over scoreboardListNormal, so matchesList and scoreboardListInverse need
        // at least as many entries. Only the first result of each match is shown, and the inverse
        // board differs only by its last flag.
        for (int i = 0; i < scoreboardListNormal.Count; i++)
        {
            StoryMatch.StoryMatchResult result = matchesList[i].Result[0];
            scoreboardListNormal[i].SetValues(result.HomeGoals, result.AwayGoals, result.MatchResult, false, false);
            scoreboardListInverse[i].SetValues(result.HomeGoals, result.AwayGoals, result.MatchResult, false, true);
        }
        // A missing "penalties" key means false. When the key is present, its value must be a
        // bool.
        bool penalties = (competitionStatus.ContainsKey("penalties")) && (bool)competitionStatus["penalties"];
        for (int i = 0; i < players.Length; i++)
        {
            SetUserInfo(players[i], penalties);
        }
    }

    private void SetUserInfo(ThreeTeamsPlayer player, bool penalties)
    {
        // The enum value is the list index: user 0, rival1 1, rival2 2.
        int playerIndex = (int)player.Rol;

        for (int i = 0; i < visualCrests[playerIndex].Length; i++)
        {
            visualCrests[(int)player.Rol][i].DrawCrest(player.Crest);
        }

        nameLabels[playerIndex].text = player.Name;
        positionLabels[playerIndex].text = player.Position.ToString();
        // The marker shows only for the player in position 1, and only when penalties apply.
        penaltiesList[playerIndex].SetActive(penalties && player.Position == 1);
    }

    /// <summary>
    /// Immutable holder for one team's display data and its role in the panel.
    /// </summary>
    private class ThreeTeamsPlayer
    {
        public enum player_rol { user, rival1, rival2 }

        public ThreeTeamsPlayer(Crest crest, string name, player_rol rol, int position)
        {
            Crest = crest;
            Name = name;
            Rol = rol;
            Position = position;
        }

        public Crest Crest { get; private set; }

        public string Name { get; private set; }

        public player_rol Rol { get; private set; }

        public int Position { get; private set; }
    }
}
