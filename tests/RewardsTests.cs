/*
 * Covers what follows the news at start: the daily prize from getfidalization, then pending
 * rewards from getrewards shown and consumed one at a time by id. Also covers quests claimed for
 * credits, the achievement groups and details, and the level-up queue fed from a match reply's
 * listLevelUp. Grants are proven by reading Account counters before and after. LEVEL_UPS is shared
 * by the last two tests, either spliced into the match reply or passed to the queue directly.
 */
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;
using Xunit;

/// <summary>Rewards, level-up, daily prizes, quests and achievements.</summary>
public class RewardsTests
{
    /// <summary>
    /// Level 2 grants one ticket. Level 3 adds medic 2, which shows as x2 and is added to the
    /// account. The friends-panel check in the level-up test shows level 2 and level 3 apart.
    /// </summary>
    private const string LEVEL_UPS = "[{\"level\":2,\"points\":100,\"trainingPointsIncrement\":5,\"maxQualityIncrement\":10,\"stadium\":\"0\","
        + "\"reward\":{\"tickets\":1,\"energyDrinks\":0,\"envelope\":{\"quantity\":0,\"type\":0}}},"
        + "{\"level\":3,\"points\":250,\"trainingPointsIncrement\":5,\"maxQualityIncrement\":10,\"stadium\":\"0\",\"medic\":2,\"lawyer\":0,\"scout\":0,"
        + "\"fieldAssistant\":0,\"reward\":{\"tickets\":0,\"energyDrinks\":2,\"envelope\":{\"quantity\":1,\"type\":0}}}]";

    [Fact]
    public void AtTheStartTheDailyPrizeAndThePendingRewardsShowOneAfterAnother()
    {
        GameRun.Start();
        GameRun.Call("NewsPopupBehaviour.OnAccept");
        // Accepting the news shows the daily prize, and the energy drinks are checked before the
        // gift is claimed.
        Assert.Contains("DailyPrizesPopupBehaviour/prizeAmount: 2", GameRun.Screen);
        Assert.Matches("finishCountDown: .*NEXT IN.* 00:59:", GameRun.Screen);
        Assert.Equal(5, Account.Instance.EnergyDrinks);
        GameRun.Call("DailyPrizesPopupBehaviour.OnGiftClicked");
        GameRun.Call("DailyPrizesPopupBehaviour.OnAcceptClicked");
        // Accepting the prize moves on to the first pending reward, the daily ranking result.
        Assert.Contains("titleLabel: Daily ranking", GameRun.Screen);
        Assert.Contains("messageLabel: You finished the day in position 3. Category: Silver.", GameRun.Screen);

        GameRun.Call("RewardsNotificationManager.OnAccept");
        // Accepting consumes the shown reward by its id, rw1 first, then rw2.
        Assert.Equal("rw1", GameRun.Sent("consumereward")[0].Attributes["idReward"]);
        Assert.Contains("titleLabel: Achievement unlocked", GameRun.Screen);
        Assert.Contains("GUEST ACCOUNT", GameRun.Screen);
        // The achievement popup must be closed before the next reward can be accepted.
        GameRun.Call("WarningPopupBehaviour.Close");
        GameRun.Call("RewardsNotificationManager.OnAccept");
        Assert.Equal("rw2", GameRun.Sent("consumereward")[1].Attributes["idReward"]);
        Assert.DoesNotContain("rewardsPopup", GameRun.Screen);
        // After the last reward no rewards popup remains, and the account totals include what was
        // granted.
        Assert.Equal(250, Account.Instance.Credits);
        Assert.Equal(10, Account.Instance.Achievements);
        GameRun.NoErrors();
    }

    [Fact]
    public void EachKindOfPendingRewardShowsItsOwnPopupAndIsConsumedByItsId()
    {
        // Each reward grants one energy drink and one envelope, so every popup shows x1.
        string reward = "\"reward\":{\"credits\":0,\"energyDrinks\":1,\"tickets\":0,\"envelope\":{\"quantity\":1,\"type\":2}}";
        // The four rewards have types 2, 3, 4 and 1. Ids are given either as an $oid object or,
        // for "e", as a plain string, and both forms are sent back as the bare id.
        GameRun.Start(GameRun.Data(("events/getrewards.json", "{\"scriptData\":{\"rewards\":["
            + "{\"_id\":{\"$oid\":\"g\"},\"type\":2,\"pointsFriends\":300," + reward + "},"
            + "{\"_id\":\"e\",\"type\":3,\"image\":\"event_1\",\"title\":\"reward_gift_title\",\"message\":\"reward_gift_subtitle\",\"url\":\"\"," + reward + "},"
            + "{\"_id\":{\"$oid\":\"s\"},\"type\":4,\"phase\":2," + reward + "},"
            + "{\"_id\":{\"$oid\":\"w\"},\"type\":1,\"ranking\":{\"type\":1,\"position\":40,\"noReward\":true}," + reward + "}]}}")));
        GameRun.Call("NewsPopupBehaviour.OnAccept");
        GameRun.Call("DailyPrizesPopupBehaviour.OnAcceptClicked");
        string[] messages = { "You reached 300 friend points.", "Thanks to your friends", "You were knocked out of the super cup.", "You didn't play this week." };
        foreach (string message in messages)
        {
            Assert.Contains("messageLabel: " + message, GameRun.Screen);
            Assert.Contains("Reward(Clone)/amountLabel: x1", GameRun.Screen);
            GameRun.Call("RewardsNotificationManager.OnAccept");
        }
        // Rewards are consumed in the order the reply lists them.
        Assert.Equal(new object[] { "g", "e", "s", "w" }, GameRun.Sent("consumereward").ConvertAll(r => r.Attributes["idReward"]));
        GameRun.NoErrors();
    }

    [Fact]
    public void AConsumeErrorShowsTheWarningAndAcceptingItClosesTheReward()
    {
        // Consuming fails with a server error, for a reward of 20 credits.
        GameRun.Start(GameRun.Data(("events/consumereward.json", "{\"error\":{\"error\":\"server_error\"}}"),
            ("events/getrewards.json", "{\"scriptData\":{\"rewards\":[{\"_id\":{\"$oid\":\"g\"},\"type\":2,\"pointsFriends\":300,"
                + "\"reward\":{\"credits\":20,\"energyDrinks\":0,\"tickets\":0,\"envelope\":null}}]}}")));
        GameRun.Call("NewsPopupBehaviour.OnAccept");
        GameRun.Call("DailyPrizesPopupBehaviour.OnAcceptClicked");
        GameRun.Call("RewardsNotificationManager.OnAccept");
        Assert.Contains("WarningPopupBehaviour/messageLabel: Something went wrong with the server. Try again later.", GameRun.Screen);
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.False(GameRun.Find<RewardsPopupBehaviour>().gameObject.activeSelf);
        // The failed consume grants nothing, so credits stay at the starting value.
        Assert.Equal(100, Account.Instance.Credits);
        GameRun.NoErrors();
    }

    [Fact]
    public void WhenTheCountdownEndsThePrizeIsFetchedAgainAndShown()
    {
        // A null reward with a short time left means no prize popup at first, and the countdown
        // ends soon.
        string data = GameRun.Data(("events/getfidalization.json", "{\"scriptData\":{\"state\":{\"numDays\":1},\"timeLeft\":1000,\"reward\":null}}"));
        GameRun.Start(data);
        Assert.Null(Program.Call("NewsPopupBehaviour.OnAccept"));
        // The reply file is rewritten after the start, so the fetch that runs when the countdown
        // ends reads the new prize of three tickets.
        File.WriteAllText(Path.Combine(data, "events", "getfidalization.json"),
            "{\"scriptData\":{\"state\":{\"numDays\":2},\"timeLeft\":3600000,\"reward\":{\"energyDrinks\":0,\"tickets\":3,\"envelope\":null}}}");
        // Runs the engine until the countdown ends and the new prize is fetched and shown.
        Engine.Settle();
        // No prize at first: the pending rewards came straight on.
        Assert.Contains("titleLabel: Daily ranking", GameRun.Screen);
        Assert.Equal(2, GameRun.Sent("getfidalization").Count);
        Assert.Contains("DailyPrizesPopupBehaviour/prizeAmount: 3", GameRun.Screen);
        Assert.Equal(8, Account.Instance.Tickets);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheQuestsShowTheirProgressAndAFinishedOnesRewardIsClaimed()
    {
        GameRun.Start();
        GameRun.Call("QuestsClick");
        Assert.Equal("QuestsScene", GameRun.Scene);
        string screen = GameRun.Screen;
        Assert.Contains("titleLabel: Warm-up", screen);
        Assert.Contains("descriptionLabel: Do 5 trainings.", screen);
        Assert.Contains("Reward0/amountLabel: 50", screen);
        // The pattern accepts either minute, so the check holds however far the countdown has
        // ticked.
        Assert.Matches("resetTimeLabel: 01:0[12]:", screen);

        GameRun.Call("QuestInfoBehaviour.OnRedimeClicked");
        // Claiming sends the quest's id, adds its credits, and replaces the finished quest with
        // the next one.
        Assert.Equal("q1", GameRun.Sent("questreward")[0].Attributes["idQuest"]);
        Assert.Equal(300, Account.Instance.Credits);
        Assert.DoesNotContain("Warm-up", GameRun.Screen);
        Assert.Contains("Hard work", GameRun.Screen);
        GameRun.NoErrors();

        // Three quests fill the three slots; when the countdown ends they come again, one more than
        // the slots left after a claim.
        string quests = File.ReadAllText(Path.Combine(GameRun.ShippedData, "events", "getquest.json")).Replace("3723000", "60000");
        // Copies the q2 entry up to the closing "\n]}}", which relies on the shipped file ending
        // in that form.
        string second = quests.Substring(quests.IndexOf("{\"idQuest\": \"q2\""));
        second = second.Substring(0, second.LastIndexOf("\n]}}"));
        // Appends the copy as q3, so the reply lists three quests.
        GameRun.Start(GameRun.Data(("events/getquest.json", quests.Replace("\n]}}", ",\n" + second.Replace("q2", "q3") + "\n]}}"))));
        GameRun.Call("QuestsClick");
        GameRun.Call("QuestInfoBehaviour.OnRedimeClicked");
        Engine.RunFrames(1300);
        // Once the countdown ends, the quests are fetched a second time.
        Assert.Equal(2, GameRun.Sent("getquest").Count);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheAchievementsShowTheGroupsAndEachAchievementsProgressAndRewards()
    {
        GameRun.Start();
        GameRun.Call("ManagerClick");
        // The achievements tab's toggle.
        AchievementsCompBehaviour achievements = GameRun.Find<AchievementsCompBehaviour>();
        // The toggle is switched on directly, and Settle lets the groups load.
        achievements.OnToggleChange(true);
        Engine.Settle();
        // The group progress counts completed groups out of all groups.
        Assert.Contains("progressLabel: 1/4", GameRun.Screen);
        Assert.Contains("groupName: MATCHES", GameRun.Screen);

        GameRun.Call("AchievementGroupItemBehaviour.OnButtonClick");
        string screen = GameRun.Screen;
        Assert.Contains("categoryName: MATCHES", screen);
        Assert.Contains("categoryProgress: 1/2", screen);
        Assert.Contains("categoryPoints: 10/30", screen);
        Assert.Contains("achievementName: FIRST MATCH", screen);
        Assert.Contains("Reward0/Amount: 50", screen);

        // Clicking the second icon in the grid shows that achievement's progress and rewards.
        GameRun.Find<AchievementCategoryInfoBehaviour>().transform.Find("achievementGrid").GetChild(1).GetComponent<AchievementIconBehaviour>().OnClick();
        Assert.Contains("achievementName: TEN WINS", GameRun.Screen);
        Assert.Contains("currentProgressValueLabel: 4", GameRun.Screen);
        Assert.Contains("Reward2/Amount: 1", GameRun.Screen);
        GameRun.Call("OnBackClicked");
        // Going back returns to the group list with the same progress.
        Assert.Contains("progressLabel: 1/4", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheLevelUpsOfAMatchShowOneAfterAnotherWithWhatEachLevelUnlocks()
    {
        string match = File.ReadAllText(Path.Combine(GameRun.ShippedData, "events", "matchlegends.json"));
        // Finds the listLevelUp key and the fieldAssistant key, assuming listLevelUp comes first
        // in the shipped reply.
        int from = match.IndexOf("\"listLevelUp\":"), to = match.IndexOf("\"fieldAssistant\"");
        // Puts LEVEL_UPS in place of the shipped list, keeping the rest of the reply.
        GameRun.Start(GameRun.Data(("events/matchlegends.json", match.Substring(0, from) + "\"listLevelUp\":" + LEVEL_UPS + "," + match.Substring(to))));
        // Saves the medic count so the level 3 grant can be checked as a difference.
        int medics = Account.Instance.Medics;
        GameRun.Call("StoryClick");
        // Presses the trophy's Button directly, then settles before playing.
        GameRun.Find<StoryTrophyBehaviour>().GetComponent<UnityEngine.UI.Button>().Press();
        Engine.Settle();
        GameRun.Call("CompetitionBehaviourBase.OnPlayButton");
        GameRun.Call("OnResultButton");
        GameRun.Call("OnContinueFromCommentsClicked");
        GameRun.Call("OnRewardsAnimationFinish");
        LevelUpPopupBehaviour popup = LevelUpPopupBehaviour.Instance;
        Assert.Contains("LevelUpPopupBehaviour/level: 2", GameRun.Screen);
        // Increments of zero are not shown as +0.
        Assert.DoesNotContain(": +0", GameRun.Screen);
        Assert.True(popup.transform.Find("friendsPanel").gameObject.activeSelf);

        // Accepting shows the next queued level.
        GameRun.Call("LevelUpPopupBehaviour.Accept");
        Assert.Contains("LevelUpPopupBehaviour/level: 3", GameRun.Screen);
        Assert.Contains("medicAmountLabel: x2", GameRun.Screen);
        Assert.False(popup.transform.Find("friendsPanel").gameObject.activeSelf);
        Assert.Equal(medics + 2, Account.Instance.Medics);

        // Accepting the last level hides the popup and stops the queue.
        GameRun.Call("LevelUpPopupBehaviour.Accept");
        Assert.False(popup.gameObject.activeSelf);
        Assert.False(LevelUpQueueBehaviour.Instance.IsProcessingLevelUp);
        GameRun.NoErrors();
    }

    [Fact]
    public void LeavingTheStartSceneDropsTheLevelUpsStillQueued()
    {
        GameRun.Start();
        // Feeds the queue directly, without a match, before leaving the start scene.
        LevelUpQueueBehaviour.Instance.GetLevelUps((List<object>)Json.Deserialize(LEVEL_UPS), true);
        GameRun.Call("ManagerClick");
        // After leaving the start scene, the level 3 popup that was still queued never appears.
        GameRun.Call("LevelUpPopupBehaviour.Accept");
        Assert.DoesNotContain("LevelUpPopupBehaviour/level: 3", GameRun.Screen);
        Assert.False(LevelUpQueueBehaviour.Instance.IsProcessingLevelUp);
        GameRun.NoErrors();
    }
}
