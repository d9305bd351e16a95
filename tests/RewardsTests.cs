using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using Xunit;

/// <summary>Rewards, level-up, daily prizes, quests and achievements (issue 10).</summary>
public class RewardsTests
{
    private const string LEVEL_UPS = "[{\"level\":2,\"points\":100,\"trainingPointsIncrement\":5,\"maxQualityIncrement\":10,\"stadium\":\"0\","
        + "\"reward\":{\"tickets\":1,\"energyDrinks\":0,\"envelope\":{\"quantity\":0,\"type\":0}}},"
        + "{\"level\":3,\"points\":250,\"trainingPointsIncrement\":5,\"maxQualityIncrement\":10,\"stadium\":\"0\",\"medic\":2,\"lawyer\":0,\"scout\":0,"
        + "\"fieldAssistant\":0,\"reward\":{\"tickets\":0,\"energyDrinks\":2,\"envelope\":{\"quantity\":1,\"type\":0}}}]";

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
        Assert.Matches("resetTimeLabel: 01:0[12]:", screen);

        GameRun.Call("QuestInfoBehaviour.OnRedimeClicked");
        Assert.Equal("q1", GameRun.Sent("questreward")[0].Attributes["idQuest"]);
        Assert.Equal(300, Account.Instance.Credits);
        Assert.DoesNotContain("Warm-up", GameRun.Screen);
        Assert.Contains("Hard work", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheAchievementsShowTheGroupsAndEachAchievementsProgressAndRewards()
    {
        GameRun.Start();
        GameRun.Call("ManagerClick");
        // The achievements tab's toggle.
        AchievementsCompBehaviour achievements = GameRun.Find<AchievementsCompBehaviour>();
        achievements.OnToggleChange(true);
        Engine.Settle();
        Assert.Contains("progressLabel: 1/4", GameRun.Screen);
        Assert.Contains("groupName: MATCHES", GameRun.Screen);

        GameRun.Call("AchievementGroupItemBehaviour.OnButtonClick");
        string screen = GameRun.Screen;
        Assert.Contains("categoryName: MATCHES", screen);
        Assert.Contains("categoryProgress: 1/2", screen);
        Assert.Contains("categoryPoints: 10/30", screen);
        Assert.Contains("achievementName: FIRST MATCH", screen);
        Assert.Contains("Reward0/Amount: 50", screen);

        GameRun.Find<AchievementCategoryInfoBehaviour>().transform.Find("achievementGrid").GetChild(1).GetComponent<AchievementIconBehaviour>().OnClick();
        Assert.Contains("achievementName: TEN WINS", GameRun.Screen);
        Assert.Contains("currentProgressValueLabel: 4", GameRun.Screen);
        Assert.Contains("Reward2/Amount: 1", GameRun.Screen);
        GameRun.Call("OnBackClicked");
        Assert.Contains("progressLabel: 1/4", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheLevelUpsOfAReplyShowOneAfterAnotherWithWhatEachLevelUnlocks()
    {
        GameRun.Start();
        int medics = Account.Instance.Medics;
        // As the post-game hands them on once its rewards are shown.
        LevelUpQueueBehaviour.Instance.GetLevelUps((List<object>)Json.Deserialize(LEVEL_UPS), true);
        Engine.Settle();
        LevelUpPopupBehaviour popup = LevelUpPopupBehaviour.Instance;
        Assert.Contains("LevelUpPopupBehaviour/level: 2", GameRun.Screen);
        Assert.True(popup.transform.Find("friendsPanel").gameObject.activeSelf);

        GameRun.Call("LevelUpPopupBehaviour.Accept");
        Assert.Contains("LevelUpPopupBehaviour/level: 3", GameRun.Screen);
        Assert.Contains("medicAmountLabel: x2", GameRun.Screen);
        Assert.False(popup.transform.Find("friendsPanel").gameObject.activeSelf);
        Assert.Equal(medics + 2, Account.Instance.Medics);

        GameRun.Call("LevelUpPopupBehaviour.Accept");
        Assert.False(popup.gameObject.activeSelf);
        Assert.False(LevelUpQueueBehaviour.Instance.IsProcessingLevelUp);
        GameRun.NoErrors();
    }
}
