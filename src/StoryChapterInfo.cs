/*
 * Builds one story chapter from a backend dictionary: its trophies in server order, its display
 * names, order and lore text, and the player card granted on completion. The reward is read from
 * the "RewardComplete" entry of the last trophy, and the card itself is fetched from
 * CacheBehaviour.
 */
using System.Collections.Generic;
using GameSparks.Core;

public class StoryChapterInfo {

    public StoryChapterInfo(Dictionary<string, object> info) {
        this.TrophiesList = new List<StoryTrophyInfo>();
        List<object> trophiesRaw = (List<object>)info["trophies"];
        for (int i = 0; i < trophiesRaw.Count; i++) {
            Dictionary<string, object> currentTrophy = (Dictionary<string, object>)trophiesRaw[i];
            StoryTrophyInfo sti = new StoryTrophyInfo(currentTrophy);
            this.TrophiesList.Add(sti);
        }
        this.Name = (string)info["nameChapter"];
        this.Name1Line = (string)info["nameChapter1Line"];
        // Convert.ToInt32 accepts any boxed numeric type the parser produced, such as long or
        // double, where a direct (int) unbox would throw.
        this.Order = (int)System.Convert.ToInt32(info["order"]);
        this.LoreMessage = (string)info["chapterLoreMessage"];
        // The last trophy carries the chapter reward; an empty "trophies" list makes this index -1
        // and throws ArgumentOutOfRangeException.
        Dictionary<string, object> lastTrophy = (Dictionary<string, object>)trophiesRaw[trophiesRaw.Count - 1];
        Dictionary<string, object> rewardCP = (Dictionary<string, object>)lastTrophy["RewardComplete"];
        string cardId = (string)rewardCP["idcard"];
        PlayerRewardLevel = (int)System.Convert.ToInt32(rewardCP["level"]);
        // The card is requested at level 0, and the reward level is kept apart in
        // PlayerRewardLevel.
        PlayerReward = CacheBehaviour.Instance.GetPlayerCard(cardId, 0);
    }
    public List<StoryTrophyInfo> TrophiesList { get; private set; }
    public string Name { get; private set; }
    public string Name1Line { get; private set; }
    public int Order { get; private set; }
    public PlayerCard PlayerReward { get; private set; }
    public int PlayerRewardLevel { get; private set; }
    public string LoreMessage { get; private set; }
}
