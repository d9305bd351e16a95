/*
 * Drives story mode: chapters and trophies, a league in the first chapter and cups in the second,
 * resets, ended trophies, the forced and on-demand tutorials and the start screen's story card.
 * Replies are changed through NewPlayerAt and Shipped, which edit shipped reply files, or replaced
 * by whole JSON built from Row and Tie. OpenTrophy taps a trophy by path, Shown checks that a
 * behaviour is active in the hierarchy and Label reads a label even when hidden. Playing a
 * trophy's match moves to PreGameScene with the rival kept in InfoStorageManager.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Story mode and tutorials: the story scene from the start's menu, its trophy, and the tutorials.</summary>
public class StoryTests
{
    /// <summary>The shipped data with the player at this step of the forced tutorial.</summary>
    private static string NewPlayerAt(int step, params (string, string)[] more)
    {
        // Shipped checks the shipped getme holds "tutorial": 9 and puts step in its place; that
        // getme entry is appended after any other replies in more.
        return GameRun.Data(more.Append(Shipped("getme", "\"tutorial\": 9", "\"tutorial\": " + step)).ToArray());
    }

    /// <summary>A shipped reply with one part changed.</summary>
    private static (string, string) Shipped(string eventKey, string part, string by)
    {
        string reply = File.ReadAllText(Path.Combine(GameRun.ShippedData, "events", eventKey + ".json"));
        // Failing here, when the shipped reply does not hold part, keeps a test from running on an
        // unchanged reply; every occurrence of part is replaced.
        Assert.Contains(part, reply);
        return ("events/" + eventKey + ".json", reply.Replace(part, by));
    }

    /// <summary>Taps a trophy of the chapter shown (the first chapter's first, unless others are named).</summary>
    private static void OpenTrophy(int trophy = 0, int chapter = 1)
    {
        // Gives paths like StoryChapterBehaviour/Trophy0 for chapter 1 and
        // StoryChapterBehaviour[2]/Trophy1 for chapter 2, trophy 1: chapters are 1-based with no
        // index for the first, trophies count from 0.
        GameRun.Call("tap StorySceneBehaviour/StoryChapterBehaviour" + (chapter > 1 ? "[" + chapter + "]" : "") + "/Trophy" + trophy);
    }

    private static bool Shown<T>() where T : Component
    {
        T found = GameRun.Find<T>();
        // False when nothing is found, and also when the object or any parent is inactive.
        return found != null && found.gameObject.activeInHierarchy;
    }

    /// <summary>A label's text, shown or not.</summary>
    private static string Label(string name)
    {
        // Takes the first object with exactly that name, hidden ones included; TextMeshPro texts
        // come before UI Text, and First throws if there is no such object or it holds neither.
        GameObject go = Engine.AllObjects(true).First(g => g.name == name);
        return go.GetComponents<TMPro.TextMeshProUGUI>().Select(t => t.text).Concat(go.GetComponents<Text>().Select(t => t.text)).First();
    }

    [Fact]
    public void TheStoryShowsItsChaptersAndTrophyAndPlaysTheTrophysMatch()
    {
        GameRun.Start();
        GameRun.Call("StoryClick");
        Assert.Single(GameRun.Sent("statuslegends"));
        // true includes inactive chapters, so the hidden second chapter is found too.
        StoryChapterBehaviour[] chapters = GameRun.Find<StorySceneBehaviour>().GetComponentsInChildren<StoryChapterBehaviour>(true);
        // Without true, only active trophies are counted: the first chapter's current one and a
        // blocked one.
        Assert.Equal(new[] { StoryTrophyBehaviour.trophy_state.current, StoryTrophyBehaviour.trophy_state.blocked },
            chapters[0].GetComponentsInChildren<StoryTrophyBehaviour>().Select(t => t.State));
        Assert.True(chapters[0].gameObject.activeSelf && !chapters[1].gameObject.activeSelf);
        // Next and previous show one chapter at a time.
        GameRun.Call("StorySceneBehaviour.OnNextButtonClicked");
        Assert.True(chapters[1].gameObject.activeSelf && !chapters[0].gameObject.activeSelf);
        GameRun.Call("StorySceneBehaviour.OnPreviousButtonClicked");
        Assert.True(chapters[0].gameObject.activeSelf);

        OpenTrophy();
        string screen = GameRun.Screen;
        Assert.Contains("trophyNameLabel: FRIENDLY TOURNAMENT", screen);
        Assert.Contains("rival2NameLabel: Unión Valle", screen);
        Assert.Contains("userPositionLabel: 1", screen);
        GameRun.Call("ShowPrizes");
        Assert.Equal(2, GameRun.Find<StoryTrophyRewardsInfoPopupBehaviour>().GetComponentsInChildren<RewardItem>().Length);
        GameRun.Call("OnDaysTabClicked");
        Assert.Contains("matchDayLabel: MATCHDAY 2", GameRun.Screen);

        // Play moves to PreGameScene with Unión Valle kept as the rival.
        GameRun.Call("CompetitionBehaviourBase.OnPlayButton");
        Assert.Equal("PreGameScene", GameRun.Scene);
        Assert.Equal("Unión Valle", InfoStorageManager.Instance.StoredMatchInfo.Rival.TeamName);
        GameRun.NoErrors();
    }

    /// <summary>A standings row of the league's classification.</summary>
    private static string Row(string id, int won, int lost)
    {
        // One match each: goals equal wins and losses and points are 3 per win, so Row("u1", 1, 0)
        // gives 1-0 and 3 points.
        return "{\"idUser\": \"" + id + "\", \"matchesPlayed\": 1, \"win\": " + won + ", \"lose\": " + lost + ", \"draw\": 0, \"goalsFor\": " + won
            + ", \"goalsAgainst\": " + lost + ", \"points\": " + 3 * won + "}";
    }

    [Fact]
    public void TheChaptersLeagueShowsItsClassificationAndMatchDay()
    {
        // The second trophy of the first chapter is a league of four: the first round played, the second to come.
        GameRun.Start(GameRun.Data(("events/statuslegends.json", "{\"scriptData\": {\"normal\": {\"level\": 0, \"phase\": {\"progress\": 1, \"end\": null, \"state\": {"
            + "\"matchesPlayed\": 1, \"matches\": ["
            + "[{\"idUser1\": \"u1\", \"idUser2\": \"bot1\", \"result\": [1, 0]}, {\"idUser1\": \"bot2\", \"idUser2\": \"bot3\", \"result\": [1, 0]}],"
            + "[{\"idUser1\": \"bot2\", \"idUser2\": \"u1\"}, {\"idUser1\": \"bot1\", \"idUser2\": \"bot3\"}]],"
            + "\"classification\": [" + Row("u1", 1, 0) + ", " + Row("bot2", 1, 0) + ", " + Row("bot1", 0, 1) + ", " + Row("bot3", 0, 1) + "]}}}}}")));
        GameRun.Call("StoryClick");
        OpenTrophy(1);
        Assert.True(Shown<LeagueClassificationBehaviour>());
        // Rows follow the classification order u1, bot2, bot1, so bot2 is Unión Valle, the same
        // rival the second round's bot2 against u1 hands to the play button.
        Assert.Equal(new[] { "Guest FC", "Unión Valle", "Atlético Ribera" },
            GameRun.Find<LeagueClassificationBehaviour>().GetComponentsInChildren<LeagueClassificationItemBehaviour>().Take(3).Select(r => r.GetComponentsInChildren<Text>().First(t => t.name == "teamNameLabel").text));
        Assert.Contains("trophyNameLabel: TOWN LEAGUE", GameRun.Screen);

        GameRun.Call("OnDaysTabClicked");
        Assert.Contains("matchDayLabel: MATCHDAY 2", GameRun.Screen);
        // One scoreboard for each of the second round's two matches.
        Assert.Equal(2, GameRun.Find<LeagueMatchDayBehaviour>().GetComponentsInChildren<StoryMatchDayScoreboardBehaviour>().Length);
        GameRun.Call("CompetitionBehaviourBase.OnPlayButton");
        Assert.Equal("Unión Valle", InfoStorageManager.Instance.StoredMatchInfo.Rival.TeamName);
        GameRun.NoErrors();
    }

    [Fact]
    public void AResetIsSavedOnlyOnceConfirmed()
    {
        GameRun.Start();
        GameRun.Call("StoryClick");
        OpenTrophy();
        GameRun.Call("OnResetButtonClicked");
        // Cancelling the reset warning sends no setlegends.
        GameRun.Call("WarningPopupBehaviour.Cancel");
        Assert.Empty(GameRun.Sent("setlegends"));

        GameRun.Call("OnResetButtonClicked");
        GameRun.Call("WarningPopupBehaviour.Accept");
        var sent = GameRun.Sent("setlegends").Single().Attributes;
        // The confirmed reset is a single setlegends with reset 1 and reward 0, both read back as
        // long.
        Assert.Equal((1L, 0L), ((long)sent["reset"], (long)sent["reward"]));
        // The competition view closes and the matchday label, read even while hidden, is back at
        // MATCHDAY 1.
        Assert.False(Shown<CompetitionBehaviourBase>());
        Assert.Equal("MATCHDAY 1", Label("matchDayLabel"));
        GameRun.NoErrors();
    }

    [Fact]
    public void AnEndedTrophyShowsItsRewardsCreditsThemAndStartsAgain()
    {
        // Setting end to lose makes the first trophy an ended one.
        GameRun.Start(GameRun.Data(Shipped("statuslegends", "\"end\": null", "\"end\": \"lose\"")));
        GameRun.Call("StoryClick");
        OpenTrophy();
        // Credits are read first so the reward is checked as a difference of 20.
        int credits = Account.Instance.Credits;
        Assert.False(Shown<StoryTrophyRewardsBehaviour>());

        // Ending shows the rewards but saves nothing; only accepting them sends setlegends with
        // reward 1.
        GameRun.Call("OnEndTrophyButtonClicked");
        Assert.True(Shown<StoryTrophyRewardsBehaviour>());
        Assert.Empty(GameRun.Sent("setlegends"));
        GameRun.Call("StoryTrophyRewardsBehaviour.OnAcceptClicked");
        Assert.Equal(1L, GameRun.Sent("setlegends").Single().Attributes["reward"]);
        Assert.Equal(credits + 20, Account.Instance.Credits);
        Assert.Equal("MATCHDAY 1", Label("matchDayLabel"));
        GameRun.NoErrors();
    }

    [Fact]
    public void TheForcedTutorialRunsForANewPlayerAndSavesItsStep()
    {
        // At step 3 a new player starts in StoryScene with the forced tutorial showing.
        GameRun.Start(NewPlayerAt(3));
        Assert.Equal("StoryScene", GameRun.Scene);
        Assert.True(Shown<ForcedTutorial>());
        // one tutorial at a time: the help does not open over it
        GameRun.Call("StorySceneBehaviour.ShowTutorialOnDemand");
        Assert.False(Shown<TutorialOnDemand>());

        GameRun.Call("OnFinishedButtonClicked");
        // Finishing sends the next step, 4, as scene, and the backend progress becomes 4.
        Assert.Equal(4L, GameRun.Sent("settutorial").Single().Attributes["scene"]);
        Assert.Equal(4, Account.Instance.TutorialProgressBackend);
        Assert.Equal("PreGameScene", GameRun.Scene);
        Assert.Equal("Unión Valle", InfoStorageManager.Instance.StoredMatchInfo.Rival.TeamName);
        GameRun.NoErrors();
    }

    [Fact]
    public void ALoginAtThePreGameStepResumesAtTheStorysMatch()
    {
        // From step 4, finishing opens the pre-game screen with the story's rival.
        GameRun.Start(NewPlayerAt(4));
        GameRun.Call("OnFinishedButtonClicked");
        Assert.Contains("rivalInfoBehaviour/teamInfoBehaviour/teamNameLabel: Unión Valle", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void AFailedTutorialSaveShowsItsErrorAndTheTutorialGoesOn()
    {
        // When settutorial answers with an error, local progress moves to 4 while the backend one
        // stays at 3, and the scene only changes once the warning is accepted.
        GameRun.Start(NewPlayerAt(3, ("events/settutorial.json", "{\"error\": {\"code\": \"ERR001\"}}")));
        GameRun.Call("OnFinishedButtonClicked");
        Assert.Equal("StoryScene", GameRun.Scene);
        Assert.Equal((4, 3), (Account.Instance.TutorialProgressLocal, Account.Instance.TutorialProgressBackend));
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal("PreGameScene", GameRun.Scene);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheHelpOpensOnDemandAndClosingItFreesTheScreen()
    {
        GameRun.Start();
        GameRun.Call("StoryClick");
        Assert.False(Shown<ForcedTutorial>());
        GameRun.Call("StorySceneBehaviour.ShowTutorialOnDemand");
        Assert.True(Shown<TutorialOnDemand>() && GameRun.Find<TutorialManager>().IsTutorialActive);

        // Closing also clears IsTutorialActive, and the help can then be opened again.
        GameRun.Call("TutorialOnDemand.OnCloseButtonClicked");
        Assert.False(Shown<TutorialOnDemand>() || GameRun.Find<TutorialManager>().IsTutorialActive);
        GameRun.Call("StorySceneBehaviour.ShowTutorialOnDemand");
        Assert.True(Shown<TutorialOnDemand>());
        GameRun.NoErrors();
    }

    [Fact]
    public void TheStartScreensStoryCardShowsTheChapterAndProgressUntilTheStoryIsDone()
    {
        // legendProgress 1 makes the start screen's card show 1 / 2.
        GameRun.Start(GameRun.Data(Shipped("getme", "\"legendProgress\": 0", "\"legendProgress\": 1")));
        string screen = GameRun.Screen;
        Assert.Contains("StoryCompBehaviour/storyInProgress/ChapterName0: The beginning", screen);
        Assert.Contains("StoryCompBehaviour/trophyNameLabel: Town league", screen);
        Assert.Contains("StoryCompBehaviour/progressBarLabel: 1 / 2", screen);
        GameRun.Call("StoryCompBehaviour.OnPlayClicked");
        Assert.Equal("StoryScene", GameRun.Scene);

        // A second Start begins a new run; with legendLevel 2 the card shows no text at all.
        GameRun.Start(GameRun.Data(Shipped("getme", "\"legendLevel\": 0", "\"legendLevel\": 2")));
        Assert.DoesNotContain("StoryCompBehaviour/", GameRun.Screen);
        GameRun.NoErrors();
    }

    /// <summary>A cup match (a tie in a two-legged cup), played when it has a score a leg.</summary>
    private static string Tie(string home, string away, params string[] legs)
    {
        // Each leg "a-b" becomes [a,b], and two nulls are appended so any missing leg is null:
        // Tie(h, a, "2-1") gives match1 [2,1], match2 null and played1 true.
        string[] score = legs.Select(l => "[" + l.Replace('-', ',') + "]").Concat(new[] { "null", "null" }).ToArray();
        return "{\"idUser1\": " + home + ", \"idUser2\": " + away + ", \"match1\": " + score[0] + ", \"match2\": " + score[1]
            + ", \"played1\": " + (legs.Length > 0 ? "true" : "false") + ", \"penalties\": false, \"match\": 0, \"nextMatch\": 0, \"first\": true}";
    }

    [Theory]
    [InlineData(0, "2-1"), InlineData(1, "2-1", "0-1")]
    public void ACupsBracketShowsEachRoundsScores(int trophy, params string[] legs)
    {
        // The second chapter's cup of eight (or its two-legged cup): the quarter-finals played, the semi-finals to come.
        string quarters = string.Join(", ", Tie("\"u1\"", "\"bot1\"", legs), Tie("\"bot2\"", "\"bot3\"", "0-3", "1-0"),
            Tie("\"bot4\"", "\"bot1\"", "1-0", "1-1"), Tie("\"bot2\"", "\"bot4\"", "4-4", "0-0"));
        // Three phases: four quarter-final ties, two semi-finals with no scores and a final with
        // no teams; the same list is passed as both phases and matches.
        string phases = "[[" + quarters + "], [" + Tie("\"u1\"", "\"bot3\"") + ", " + Tie("\"bot4\"", "\"bot2\"") + "], [" + Tie("null", "null") + "]]";
        // progress picks the trophy, 0 the single-leg cup and 1 the two-legged one, matching the
        // two InlineData rows.
        GameRun.Start(GameRun.Data(("events/statuslegends.json", "{\"scriptData\": {\"normal\": {\"level\": 1, \"phase\": {\"progress\": " + trophy
            + ", \"end\": null, \"state\": {\"lastPhase\": 1, \"phases\": " + phases + ", \"matches\": " + phases + "}}}}}")));
        GameRun.Call("StoryClick");
        OpenTrophy(trophy, 2);
        string screen = GameRun.Screen;
        for (int leg = 0; leg < legs.Length; leg++)
        {
            // legs[leg][2] is the away goals of "a-b", so "2-1" shows 1 in Score0 and the second
            // leg "0-1" shows 1 in LegScore0; only single-digit scores fit.
            Assert.Contains("leftPanel/Round0/Match0/" + (leg == 0 ? "Score0" : "LegScore0") + "/resultAwayLabel: " + legs[leg][2], screen);
        }
        // bot3, the user's away rival in the semi-final, is Real Sierra on the left; bot4, home on
        // the right, is Deportivo Costa.
        Assert.Contains("leftPanel/Round1/Match0/botAwayResult0/teamNameLabel: Real Sierra", screen);
        Assert.Contains("rightPanel/Round1/Match0/botHomeResult0/teamNameLabel: Deportivo Costa", screen);
        GameRun.NoErrors();
    }
}
