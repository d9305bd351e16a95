/*
 * Drives the game headlessly through a match's pre-game, presentation and post-game scenes, then
 * checks the screen text, the requests sent and the stored match state. Each run starts from
 * shipped server replies, optionally overriding some, and then issues named calls. Shipped copies
 * one shipped event reply with a single fragment swapped, and ToPreGame walks from the start menu
 * to the story's current trophy and presses play. Requests are read back through GameRun.Sent; in
 * the competitions test, a fresh GameRun.Start leaves the second run's first matchranking request
 * at index 0.
 */
using System.IO;
using System.Linq;
using GameSparks;
using UnityEngine;
using Xunit;

/// <summary>The match: the pre-game, the match presentation and the post-game, from the story's trophy.</summary>
public class MatchTests
{
    /// <summary>A shipped reply with one part changed.</summary>
    private static (string, string) Shipped(string eventKey, string part, string by)
    {
        // The event key picks the file, so "getme" reads events/getme.json from the shipped data
        // folder.
        string reply = File.ReadAllText(Path.Combine(GameRun.ShippedData, "events", eventKey + ".json"));
        // If the shipped reply no longer contains the fragment, the test fails here instead of
        // Replace quietly returning the reply unchanged.
        Assert.Contains(part, reply);
        // Returns the relative path with forward slashes, the form GameRun.Data takes in its
        // pairs. Replace swaps every occurrence of the part, not only the first.
        return ("events/" + eventKey + ".json", reply.Replace(part, by));
    }

    /// <summary>From the start's menu to the story's current match: its trophy, then play.</summary>
    private static void ToPreGame(params (string, string)[] data)
    {
        // With no overrides, null is passed rather than an empty override set.
        GameRun.Start(data.Length > 0 ? GameRun.Data(data) : null);
        GameRun.Call("StoryClick");
        // The tap path picks Trophy0 in the story chapter; the competition's play button that
        // follows opens the pre-game.
        GameRun.Call("tap StorySceneBehaviour/StoryChapterBehaviour/Trophy0");
        GameRun.Call("CompetitionBehaviourBase.OnPlayButton");
    }

    [Fact]
    public void ThePreGameShowsBothTeamsSetsTheTacticSpendsAScoutChangesTheLineUpAndPlays()
    {
        // Gives the account one scout, which the rival-tactic flip spends later, leaving the
        // scouts label at 0.
        ToPreGame(Shipped("getme", "\"scout\": 0", "\"scout\": 1"));
        Assert.Equal("PreGameScene", GameRun.Scene);
        string screen = GameRun.Screen;
        Assert.Contains("userInfoBehaviour/teamInfoBehaviour/teamNameLabel: Guest FC", screen);
        Assert.Contains("rivalInfoBehaviour/teamInfoBehaviour/teamNameLabel: Unión Valle", screen);
        Assert.Contains("userInfoBehaviour/tacticBehaviour/tacticNameLabel: COUNTER-ATTACK", screen);
        Assert.Contains("userInfoBehaviour/statisticsBehaviour/Bar0/valueLabel: 158", screen);
        // The rival's tactic name stays off the screen until a scout reveals it.
        Assert.DoesNotContain("rivalInfoBehaviour/tacticBehaviour/tacticNameLabel", screen);

        // The tactic popup is opened, Tactic2 is picked, and the choice is accepted, in that
        // order.
        GameRun.Call("PreGameTacticsBehaviour.OnButtonClicked");
        GameRun.Call("TacticsCompBehaviour.OnSelectTactic PreGamePanelBehaviour/userInfoBehaviour/tacticBehaviour/tacticsPopup/Tactic2");
        GameRun.Call("PreGameTacticsBehaviour.OnAcceptTacticsClicked");
        // The expected value is a long because the sent attribute holds a boxed long, and a boxed
        // int 2 would not be equal to it.
        Assert.Equal(2L, GameRun.Sent("settactic")[0].Attributes["tacticId"]);
        // The stored match info keeps the same tactic id as an int, and the label then shows that
        // tactic's name.
        Assert.Equal(2, InfoStorageManager.Instance.StoredMatchInfo.UserTactic);
        Assert.Contains("tacticNameLabel: DIRECT FOOTBALL", GameRun.Screen);

        const string rival = "PreGamePanelBehaviour/rivalInfoBehaviour/tacticBehaviour";
        // Clicking the rival's tactic button is what spends the scout and sends usescout.
        GameRun.Call(rival + "/PreGameTacticsBehaviour.OnButtonClicked");
        Assert.Single(GameRun.Sent("usescout"));
        // The Animator records the clips it was asked to play, so the flip shows up in Played.
        Assert.Contains("flipAnimationClip", Transform.AtPath(rival + "/animator").GetComponent<Animator>().Played);
        Assert.Contains("PreGamePanelBehaviour/scoutsLabel: 0", GameRun.Screen);
        // FlipCard is called after the flip starts, and this call is what puts the rival's tactic
        // name on the screen.
        GameRun.Call(rival + "/PreGameTacticsBehaviour.FlipCard");
        Assert.Contains(rival + "/tacticNameLabel: DIRECT FOOTBALL", GameRun.Screen);

        GameRun.Call("OnLineupButtonClicked");
        GameRun.Call("BenchManager.OnClick");
        // Drags Card2 from the bench carousel by (0, 200) and drops it on FieldCard4 in
        // FieldSlot5, so the bench player replaces that field player.
        GameRun.Call("drag LineUpPanel/BenchManager/Cards/carouselContent/Card2 0 200");
        GameRun.Call("drop LineUpPanel/FieldManager/FieldSlot5/FieldCard4");
        // Going back closes the line-up and sends one changeteamplayers request with the new team.
        GameRun.Call("OnLineupBackButtonClicked");
        Assert.False(LineupManager.Instance.gameObject.activeInHierarchy);
        Assert.Single(GameRun.Sent("changeteamplayers"));
        // Ruiz's 46 in defence gives way to Dubois's 44: half of 313 rounds to 156.
        Assert.Contains("userInfoBehaviour/statisticsBehaviour/Bar0/valueLabel: 156", GameRun.Screen);

        GameRun.Call("OnSimulateButton");
        // Simulating sends one matchlegends request and loads the presentation scene.
        Assert.Single(GameRun.Sent("matchlegends"));
        Assert.Equal("GameScene", GameRun.Scene);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheMatchShowsBothTeamsTellsTheEventsToTheEndAndMovesOnToThePostGame()
    {
        // Uses the shipped replies only, so the match ends with the shipped result.
        ToPreGame();
        GameRun.Call("OnSimulateButton");
        string screen = GameRun.Screen;
        Assert.Contains("GameManager/team1NameText: GUEST FC", screen);
        Assert.Contains("GameManager/team2NameText: UNIÓN VALLE", screen);
        // team2ValueText shows the rival team's value.
        Assert.Contains("GameManager/team2ValueText: 50", screen);
        Assert.Contains("StartGameLabel: KICK-OFF", screen);

        // What the presentation's animations call as they play.
        GameRun.Call("GameManager.ChangeCards");
        GameRun.Call("GameManager.ActiveCardGlows");
        GameRun.Call("GameManager.ActivateScoreboard true");
        GameRun.Call("GameManager.StartNarration");
        Assert.Contains("team1TacticName: Counter-attack", GameRun.Screen);
        // Only the user's team 1 gets the flare once the card glows are activated.
        Assert.True(GameManager.Instance.flareUpTeam1.enabled && !GameManager.Instance.flareUpTeam2.enabled);
        // Runs 240 frames so the narration plays through to its final comment and the scoreboard
        // settles.
        Engine.RunFrames(240);
        screen = GameRun.Screen;
        Assert.Contains("Narration/commentText: The referee ends the match.", screen);
        Assert.Contains("Scoreboard/team1GoalsText: 2", screen);
        Assert.Contains("Scoreboard/team2GoalsText: 1", screen);
        Assert.Contains("StartGameLabel: VICTORY", screen);
        // A win is also written to the stored match info, which the post-game reads later.
        Assert.True(InfoStorageManager.Instance.StoredMatchInfo.Won);

        GameRun.Call("OnContinueButtonClicked");
        Assert.Equal("PostGameScene", GameRun.Scene);
        GameRun.NoErrors();
    }

    [Fact]
    public void ThePostGameShowsTheResultCommentsAndRewardsQueuesTheLevelUpAndGoesBack()
    {
        ToPreGame();
        // The result button skips the presentation and goes straight to the post-game.
        GameRun.Call("OnResultButton");
        Assert.Equal("PostGameScene", GameRun.Scene);
        string screen = GameRun.Screen;
        Assert.Contains("homeResultLabel: 2", screen);
        Assert.Contains("resultLabel: Victory", screen);
        Assert.Contains("competitionLabel: Legends", screen);
        Assert.Contains("BigSummaryElement(Clone)[3]/playerLabelT2: Lindqvist", screen);
        // userTacticGlow is on in this match.
        Assert.True(GameRun.Find<PostGameSceneBehaviour>().transform.Find("userTacticGlow").gameObject.activeSelf);

        // Leaving the comments shows the rewards panel with the credits earned and the level
        // reached.
        GameRun.Call("OnContinueFromCommentsClicked");
        Assert.Contains("rewardsPanel/rewardCredits: +150", GameRun.Screen);
        Assert.Contains("rewardsPanel/level: 2", GameRun.Screen);
        // Ending while the rewards animation is still running does not leave the post-game.
        GameRun.Call("OnEndButtonClicked");
        Assert.Equal("PostGameScene", GameRun.Scene);

        // The rewards panel's animation ends.
        GameRun.Call("OnRewardsAnimationFinish");
        // Once the animation finishes, the level-up queue takes over and shows the level 2 popup.
        Assert.True(LevelUpQueueBehaviour.Instance.IsProcessingLevelUp);
        Assert.Contains("LevelUpPopupBehaviour/level: 2", GameRun.Screen);
        // This second End click, after the level-up, is the one that leaves the post-game.
        GameRun.Call("OnEndButtonClicked");
        // The story reopens the trophy the match was played for.
        Assert.Equal("StoryScene", GameRun.Scene);
        Assert.True(GameRun.Find<CompetitionBehaviourBase>().gameObject.activeInHierarchy);
        GameRun.NoErrors();
    }

    [Fact]
    public void WithoutTicketsThePopupOffersOneAndBuyingPlaysAgainPayingForIt()
    {
        // The matchlegends reply is replaced with error ERR001, the case where the player has no
        // tickets.
        ToPreGame(("events/matchlegends.json", "{\"error\":{\"error\":\"ERR001\"}}"));
        GameRun.Call("OnSimulateButton");
        // The popup shows the price of one ticket in credits.
        Assert.Contains("creditsPerTicketLabel: 10", GameRun.Screen);
        GameRun.Call("TicketsPopup.OnBuyTicket");
        // The first request does not pay; the retry after buying sends paycredits 1.
        Assert.Equal(new object[] { 0L, 1L }, GameRun.Sent("matchlegends").Select(r => r.Attributes["paycredits"]).ToArray());
        // No field assistant was chosen, so the paid retry asks for none.
        Assert.Equal(0L, GameRun.Sent("matchlegends")[1].Attributes["useFieldAssistant"]);
        Assert.Equal("PreGameScene", GameRun.Scene);
    }

    [Fact]
    public void ALockedFieldAssistantSendsToTheLineUpAndAnUnlockedOneIsOfferedInstead()
    {
        // ERR011 at the shipped level 1 brings up a warning that sends the player to the line-up.
        ToPreGame(("events/matchlegends.json", "{\"error\":{\"error\":\"ERR011\"}}"));
        GameRun.Call("OnSimulateButton");
        Assert.Contains("Some players can't play. Go to the line-up?", GameRun.Screen);
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal("LineUpScene", GameRun.Scene);

        // The same error with the account at level 8 instead offers the field-assistant popup.
        ToPreGame(("events/matchlegends.json", "{\"error\":{\"error\":\"ERR011\"}}"), Shipped("getme", "\"level\": 1,", "\"level\": 8,"));
        GameRun.Call("OnSimulateButton");
        Assert.True(GameRun.Find<NoHelperPopup>().gameObject.activeInHierarchy);
        // Offering the popup sends no second matchlegends request.
        Assert.Single(GameRun.Sent("matchlegends"));
    }

    [Fact]
    public void GoingBackClearsTheMatchAndTellsTheStoryItIsReturning()
    {
        ToPreGame();
        // Going back from the pre-game clears the stored match info and reopens the competition in
        // the story.
        GameRun.Call("OnBackButton");
        Assert.Equal("StoryScene", GameRun.Scene);
        Assert.Null(InfoStorageManager.Instance.StoredMatchInfo);
        Assert.True(GameRun.Find<CompetitionBehaviourBase>().gameObject.activeInHierarchy);
    }

    [Fact]
    public void EachCompetitionSendsItsOwnMatchRequest()
    {
        // Marks friends as not played so the ranking rival can be challenged.
        GameRun.Start(GameRun.Data(Shipped("getfriends", "\"played\": true", "\"played\": false")));
        GameRun.Call("RankingClick");
        GameRun.Call("OnPlayButtonClicked");
        GameRun.Call("RankingRivalBehaviour.OnChallengeButtonClick");
        GameRun.Call("OnSimulateButton");
        var ranking = GameRun.Sent("matchranking")[0].Attributes;
        // A ranking match names rival u3 and sends friend 0 and cup 0.
        Assert.Equal(("u3", 0L, 0L), (ranking["rival"], ranking["friend"], ranking["cup"]));

        // Restarts the run from the server's data folder, so the Sent list begins empty again.
        GameRun.Start(GameServer.DataFolder);
        GameRun.Call("FriendlyClick");
        GameRun.Call("FriendItemBehaviour.Challenge");
        GameRun.Call("OnSimulateButton");
        var friendly = GameRun.Sent("matchranking")[0].Attributes;
        // A friendly uses the same matchranking request but sends friend 1.
        Assert.Equal(("u3", 1L, 0L), (friendly["rival"], friendly["friend"], friendly["cup"]));
    }

    [Fact]
    public void AFailedLineUpFetchShowsTheErrorAndStoresNoMatch()
    {
        // Clears the stored match first, so the null check below only sees what this run stores.
        InfoStorageManager.Instance.StoredMatchInfo = null;
        // This error reply puts the code under "code" rather than "error", and the warning still
        // shows.
        ToPreGame(("events/getlineup.json", "{\"error\":{\"code\":\"ERR001\"}}"));
        Assert.True(WarningPopupBehaviour.Instance.gameObject.activeSelf);
        Assert.Null(InfoStorageManager.Instance.StoredMatchInfo);
        // A failed line-up fetch keeps the player in the story scene.
        Assert.Equal("StoryScene", GameRun.Scene);
    }
}
