/*
 * Builds a story opponent from a backend dictionary: its quality, name, formation, crest and a
 * lineup of players. Each lineup entry names a card id and level resolved through CacheBehaviour,
 * and the same entry dictionary is handed to Condition for that player's condition.
 */
using System.Collections.Generic;
using GameSparks.Core;
using System;

public class StoryTeamInfo {

    public StoryTeamInfo(Dictionary<string, object> info) {
        TeamQuality = System.Convert.ToInt32(info["teamQuality"]);
        TeamName = (string)info["Name"];
        Formation = (string)info["Formation"];
        Dictionary<string, object> crestInfo = (Dictionary<string, object>)info["crest"];
        Crest = new Crest(crestInfo);
        List<object> lineupRaw = (List<object>)info["lineup"];
        LineUp = CreateLineup(lineupRaw);
    }

    public int TeamQuality { get; private set; }
    public string TeamName { get; private set; }
    public string Formation { get; private set; }
    public Crest Crest { get; private set; }
    public List<Player> LineUp { get; private set; }

    /// <summary>
    /// Players keep the order of the raw list, and an empty list gives an empty lineup.
    /// </summary>
    private List<Player> CreateLineup(List<object> lineupRaw) {
        List<Player> toRet = new List<Player>();
        for (int i = 0; i < lineupRaw.Count; i++) {
            Dictionary<string, object> currentRaw = (Dictionary<string, object>)lineupRaw[i];
            string idCard = (string)currentRaw["idCard"];
            int level = System.Convert.ToInt32(currentRaw["level"]);
            PlayerCard card = CacheBehaviour.Instance.GetPlayerCard(idCard, level);
            Condition condition = new Condition(currentRaw);
            Player p = new Player(card, condition);
            toRet.Add(p);
        }
        return toRet;
    }
}
