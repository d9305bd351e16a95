/*
 * Drives the game end to end through GameRun, feeding canned server replies, clicking named
 * handlers and asserting on the flattened screen text and on the requests sent. It covers the
 * ranking, the super cup, trainings and tactics, and the calendar, league and cup scenes. The
 * static JSON fragments FINAL, CUP and NEXT are spliced together and edited with string
 * replacement before they are handed to Start. Each test starts the game afresh, ends with
 * GameRun.NoErrors, and reads notifications only after Start has cleared them.
 */
using System.IO;
using System.Linq;
using GameSparks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Ranking, super cup, trainings, and the league, cup and calendar scenes.</summary>
public class RankingTests
{
    /// <summary>
    /// Swaps single quotes for double quotes so JSON can be written inline without escaping; as a
    /// result, no value built this way can contain an apostrophe.
    /// </summary>
    private static string J(string json) { return json.Replace('\'', '"'); }

    private static string Crest(int n)
    {
        // Every one of the six crest parts gets the same id n and color 1; Crest(1) yields
        // {"filling":{"id":"1","color":"1"},"pattern":{...},...} with all six keys.
        return "{" + string.Join(",", new[] { "filling", "pattern", "frame", "head", "foot", "icon" }.Select(p => J("'" + p + "':{'id':'" + n + "','color':'1'}"))) + "}";
    }

    // Guest FC (the player, u1) against Striker FC (u3) in the cup's final, its first leg to play within the hour.
    private static readonly string FINAL = J("{'idUser1':'u1','idUser2':'u3','nameUser1':'Guest FC','nameUser2':'Striker FC','crestUser1':" + Crest(1)
        + ",'crestUser2':" + Crest(3) + ",'played1':false,'match1':null,'match2':null}");
    /// <summary>
    /// REWARDS is a bare placeholder, not valid JSON, so each test must Replace it before the reply
    /// is used. The single final tie appears both as the only round in matches and under phases.
    /// </summary>
    private static readonly string CUP = J("{'scriptData':{'enroll':true,'timeToEnd':7200000,'actualPhase':1,'actualPhasePlayed':1,'matches':[["
        + FINAL + "]],'phases':{'final':[" + FINAL + "]},'rewards':REWARDS}}");
    /// <summary>
    /// The next match m1 is Guest FC's first leg, open now (timetoMatch1 0) and ending in 3600000
    /// ms; the second leg opens as the first closes.
    /// </summary>
    private static readonly string NEXT = J("{'scriptData':{'idCup':'c1','cost':10,'rewards':[],'waitRoundResolution':false,"
        + "'timePhaseToEnd':7200000,'cupMatch':{'_id':{'$oid':'m1'},'numPhase':1,'idUser1':'u1','idUser2':'u3','played1':false,'timetoMatch1':0,"
        + "'timetoEnd1':3600000,'match1':null,'played2':false,'timetoMatch2':3600000,'timetoEnd2':7200000,'match2':null,'player1played':false,'player2played':false}}}");

    /// <summary>
    /// Clearing the scheduled notifications first means Reminder only sees notifications from this
    /// run. Each pair names a request and its reply, stored as events/&lt;name&gt;.json, e.g.
    /// ("gettrainings", json) becomes events/gettrainings.json.
    /// </summary>
    private static void Start(params (string, string)[] replies)
    {
        UTNotifications.Manager.Instance.Scheduled.Clear();
        GameRun.Start(GameRun.Data(replies.Select(r => ("events/" + r.Item1 + ".json", r.Item2)).ToArray()));
    }

    private static UTNotifications.ScheduledNotification Reminder(string title)
    {
        // Takes the latest notification with that title; Last throws if none was scheduled, so a
        // missing reminder fails the test there.
        return UTNotifications.Manager.Instance.Scheduled.Last(n => n.Title == title);
    }

    /// <summary>
    /// Transform.Find returns null for a missing child, so a wrong name fails with a null reference
    /// rather than a false result.
    /// </summary>
    private static bool Active(Component c, string child) { return c.transform.Find(child).gameObject.activeSelf; }

    [Fact]
    public void TheRankingShowsThePlayersPlaceTheClassificationAndTheSeasonAndARivalIsChallenged()
    {
        // Default server data: the player ranks in week 2, bronze category, with Striker FC (u3)
        // in the list.
        GameRun.Start();
        GameRun.Call("RankingClick");
        string screen = GameRun.Screen;
        Assert.Contains("RankingSceneBehaviour/weekLabel: WEEK 2", screen);
        Assert.Contains("RankingComponentBehaviour/finish: Ends in 01 days 01 hours 01 minutes", screen);
        Assert.Contains("RankingItem(Clone)/userName: Striker FC", screen);
        Assert.Contains("SeasonWeekBehaviour/categoryLabel: BRONZE", screen);

        // Play opens the rival list; challenging the rival shown fetches u3 and moves to the
        // pre-game with Striker FC stored as the rival.
        GameRun.Call("OnPlayButtonClicked");
        Assert.Contains("RankingRivalBehaviour[2]/rivalNameLabel: Rival FC", GameRun.Screen);
        GameRun.Call("RankingRivalBehaviour.OnChallengeButtonClick");
        Assert.Equal("u3", GameRun.Sent("getuser")[0].Attributes["user"]);
        Assert.Equal("PreGameScene", GameRun.Scene);
        Assert.Equal("Striker FC", InfoStorageManager.Instance.StoredMatchInfo.Rival.TeamName);
        GameRun.NoErrors();
    }

    [Fact]
    public void ARankingRowAndARivalOpenTheirUsersPopup()
    {
        GameRun.Start();
        GameRun.Call("RankingClick");
        GameRun.Call("RankingItemBehaviour.ShowUserPopup");
        Assert.Contains("UserPopupBehaviour/friendName: Striker FC", GameRun.Screen);
        GameRun.Call("UserPopupBehaviour.Hide");
        GameRun.Call("OnPlayButtonClicked");
        GameRun.Call("RankingRivalBehaviour.OnClick");
        // Both the ranking row and the rival card fetch the same user u3, so two identical getuser
        // requests are expected.
        Assert.Equal(new[] { "u3", "u3" }, GameRun.Sent("getuser").Select(r => r.Attributes["user"]));
        Assert.Contains("UserPopupBehaviour/teamRate: 40", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheRankingOpensOnThePlayersPageAndEndsPlayNearItsFinish()
    {
        // 27 rows, all named T1..T27, with the player u1 at position 26. The assertions below show
        // only T26 and T27 on page 2, so the first page holds the other 25 rows.
        string rows = string.Join(",", Enumerable.Range(1, 27).Select(i => J("{'i':'" + (i == 26 ? "u1" : "x") + "','n':'T" + i + "','q':1,'l':1,'p':1,'a':" + Crest(1) + "}")));
        // A finish of 60000 ms is what makes the label read as finished and the play button
        // inactive.
        Start(("getrankingclassificationsx", J("{'scriptData':{'myPosition':26,'category':3,'finish':60000,'rankingClassifications':[" + rows + "]}}")));
        GameRun.Call("RankingClick");
        RankingComponentBehaviour ranking = GameRun.Find<RankingComponentBehaviour>();
        Assert.Equal(new[] { "T26", "T27" }, ranking.GetComponentsInChildren<RankingItemBehaviour>().Select(r => r.transform.Find("userName").GetComponent<UnityEngine.UI.Text>().text));
        Assert.Contains("RankingComponentBehaviour/page: 2", GameRun.Screen);
        Assert.Contains("RankingComponentBehaviour/finish: The ranking has finished", GameRun.Screen);
        Assert.False(ranking.transform.Find("playButton").GetComponent<UnityEngine.UI.Button>().interactable);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheSuperCupCountsDownRemindsAndEnrolls()
    {
        Start();
        Assert.Contains("SupercupCompBehaviour/costLabel: 10", GameRun.Screen);
        GameRun.Call("SuperCupClick");
        Assert.Contains("mainPanel/finishLabel: 01d 01h 01m", GameRun.Screen);
        // The reminder uses the supercup notification id from NotificationManager, so a later
        // reminder replaces it rather than adding another.
        Assert.Equal(90090, Reminder("Super cup").TriggerInSeconds);
        Assert.Equal((int)NotificationManager.NotificationID.Supercup, Reminder("Super cup").Id);

        // The server keeps the enrolment.
        string cup = Path.Combine(GameServer.DataFolder, "events", "getcupclassification.json");
        // Rewriting the stored reply makes the next getcupclassification report the enrolment. The
        // match depends on the file's exact spacing; if it differs, the text is left unchanged and
        // the enrolled-message check fails.
        File.WriteAllText(cup, File.ReadAllText(cup).Replace("\"enroll\": false", "\"enroll\": true"));
        GameRun.Call("OnEnrollButton");
        Assert.Single(GameRun.Sent("enrollcup"));
        // The cost of 10 shown on the card is charged, so credits drop from 100 to 90.
        Assert.Equal(90, Account.Instance.Credits);
        SuperCupMainPanelBehaviour main = GameRun.Find<SuperCupMainPanelBehaviour>();
        Assert.True(Active(main, "enrolledMessage"));
        Assert.False(Active(main, "enrollButton"));
        GameRun.NoErrors();
    }

    [Fact]
    public void ACupInPlayShowsTheNextMatchAndPlayingItGoesToThePreGame()
    {
        Start(("nextmatchcup", NEXT), ("getcupclassification", CUP.Replace("REWARDS", "[]")));
        // The start scene's cup card reminds of the end of the first leg.
        Assert.Equal(3600, Reminder("Super cup").TriggerInSeconds);
        GameRun.Call("SuperCupClick");
        string screen = GameRun.Screen;
        Assert.Contains("playPanel/roundLabel: Final", screen);
        Assert.Contains("playingFoot/playPanel/remainingTimeLabel: 0d 00h 59m", screen);
        // The pattern accepts any numeric suffix on the result object's name.
        Assert.Matches("finalScoreboard/userHomeResult[0-9]*/teamNameLabel: Guest FC", screen);

        GameRun.Call("SuperCupPlayPanelPlayingFootBehaviour.OnPlayButtonClicked");
        Assert.Equal("u3", GameRun.Sent("getuser")[0].Attributes["user"]);
        Assert.Equal("PreGameScene", GameRun.Scene);
        // Playing stores the cup match id m1 from NEXT alongside the rival fetched as u3.
        Assert.Equal("m1", InfoStorageManager.Instance.StoredMatchInfo.CupMatchId);
        GameRun.NoErrors();
    }

    // A played tie of two legs: the first won n-0 at home, the second 1-n (its home side, the away team, first).
    private static string Tie(string home, string away, int n)
    {
        return J("{'idUser1':'" + home + "','idUser2':'" + away + "','nameUser1':'" + home + "','nameUser2':'" + away + "','crestUser1':" + Crest(1)
            + ",'crestUser2':" + Crest(3) + ",'played1':true,'match1':[" + n + ",0],'match2':[1," + n + "],'penalties':false}");
    }

    [Fact]
    public void TheSuperCupBracketShowsEachTiesTeamsAndBothLegsAndTheFinal()
    {
        // The phases as the server sends them, the final first; each half of the bracket takes half of a round's ties.
        string phases = J("'final':[" + FINAL + "],'semis':[") + Tie("Alpha", "Delta", 1) + "," + Tie("Echo", "Hotel", 2) + J("],'quarters':[")
            + string.Join(",", Tie("Alpha", "Bravo", 3), Tie("Charlie", "Delta", 4), Tie("Echo", "Foxtrot", 5), Tie("Golf", "Hotel", 6)) + "]";
        // The exact text of the final-only phases is swapped for the full bracket; if the
        // fragments stop matching, the reply keeps only the final.
        Start(("nextmatchcup", NEXT), ("getcupclassification", CUP.Replace("REWARDS", "[]").Replace(J("'final':[") + FINAL + "]", phases)));
        GameRun.Call("SuperCupClick");
        string screen = GameRun.Screen;
        // The left half takes the first two quarter ties and the first semi, the right half the
        // rest. Left Round0 Match1 is Charlie v Delta (n=4), right Round0 Match1 is Golf v Hotel,
        // and right Round1 Match0 is the semi Echo v Hotel, whose first leg was won 2-0.
        foreach (string row in new[] { "leftPanel/Round0/Match1/botHomeResult0/teamNameLabel: Charlie", "leftPanel/Round0/Match1/Score0/resultHomeLabel: 4",
            "leftPanel/Round0/Match1/LegScore0/resultAwayLabel: 1", "leftPanel/Round1/Match0/botAwayResult0/teamNameLabel: Delta",
            "rightPanel/Round0/Match1/botAwayResult0/teamNameLabel: Hotel", "rightPanel/Round1/Match0/LegScore0/resultHomeLabel: 2" })
        {
            Assert.Contains(row, screen);
        }
        Assert.Contains("finalScoreboard/botAwayResult0/teamNameLabel: Striker FC", screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void AWonCupShowsItsPrizeAndAcceptingItConsumesTheReward()
    {
        // An unconsumed reward for phase 0 (the final) makes the win popup open, showing the
        // envelope's quantity 2 as x2.
        Start(("nextmatchcup", NEXT), ("getcupclassification", CUP.Replace("REWARDS",
            J("[{'_id':{'$oid':'sc1'},'phase':0,'consume':false,'reward':{'envelope':{'id':2,'type':3,'quantity':2}}}]"))));
        GameRun.Call("SuperCupClick");
        Assert.Contains("rewardsPopupWin/quantityLabel: x2", GameRun.Screen);
        GameRun.Call("SuperCupPrizesPopup.OnAcceptButton");
        Assert.Equal("sc1", GameRun.Sent("consumereward")[0].Attributes["idReward"]);
        Assert.True(Account.Instance.HasPackets);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheTrainingsAreAssignedAndSavedAndTheTacticIsSavedOnLeaving()
    {
        GameRun.Start();
        Assert.Contains("StartTrainingsBehaviour/countdownLabel: TRAIN YOUR TEAM", GameRun.Screen);
        GameRun.Call("TrainingsClick");
        Assert.Contains("trainingComp/currentPointsLabel: 10", GameRun.Screen);
        // Saving with no points assigned shows a warning and sends nothing.
        GameRun.Call("SaveTraininigs");
        Assert.Contains("NO POINTS ASSIGNED", GameRun.Screen);
        GameRun.Call("WarningPopupBehaviour.Close");
        // Pressing and releasing increase on the recuperation bar moves all 10 points to it, and
        // these are sent under defense.
        GameRun.Call("TrainingBarBehaviour.OnIncreaseButtonDown");
        GameRun.Call("TrainingBarBehaviour.OnIncreaseButtonUp");
        Assert.Contains("recuperationBar/pointsLabel: 10", GameRun.Screen);
        GameRun.Call("SaveTraininigs");
        var sent = GameRun.Sent("addtraining")[0].Attributes;
        // Each value is converted to int so the check holds whatever numeric type the attribute
        // stores.
        Assert.Equal(new[] { 10, 0, 0, 0 }, new[] { "defense", "progression", "attack", "physic" }.Select(k => System.Convert.ToInt32(sent[k])));
        Assert.Contains("setButtonLabel: RESET TRAININGS", GameRun.Screen);

        TacticsCompBehaviour tactics = GameRun.Find<TacticsCompBehaviour>();
        // Selecting the Tactic2 child directly stands in for a click on it; the tactic is only
        // sent when the scene is left.
        tactics.OnSelectTactic(new BaseEventData(null) { selectedObject = tactics.transform.Find("Tactic2").gameObject });
        Assert.Contains("currentTacticName: DIRECT FOOTBALL", GameRun.Screen);
        GameRun.Call("StartClick");
        // The attribute is compared as a long, so it must hold the value 2 stored as a long.
        Assert.Equal(2L, GameRun.Sent("settactic")[0].Attributes["tacticId"]);
        Assert.Equal(2, Account.Instance.Tactic);
        GameRun.NoErrors();
    }

    [Fact]
    public void LockedTrainingsRemindAreResetThroughThePopupAndLeavingUnsetOnesAsksFirst()
    {
        // edit false with a finish still in the future means the trainings are locked; the
        // reminder fires 3600 seconds later, when the lock ends.
        Start(("gettrainings", J("{'scriptData':{'trainings':{'defense':10,'progression':0,'attack':0,'physic':0,'points':0,'edit':false,'finish':3600000}}}")));
        Assert.Equal(3600, Reminder("Training").TriggerInSeconds);
        Assert.Equal(Consts.TRAINING_LOCAL_PUSH_ID, Reminder("Training").Id);
        GameRun.Call("TrainingsClick");
        GameRun.Call("SaveTraininigs");
        Assert.True(GameRun.Find<TrainingsResetPopupBehaviour>().gameObject.activeSelf);
        // Without an ad ready, the video button sends no reset. WatchNextAd lets the next one go
        // through, and only then is resettraining sent.
        GameRun.Call("OnVideoButtonClicked");
        Assert.Empty(GameRun.Sent("resettraining"));
        // Saving again reopens the reset popup, which the previous click left closed.
        GameRun.Call("SaveTraininigs");
        UnityEngine.Advertisements.Advertisement.WatchNextAd();
        GameRun.Call("OnVideoButtonClicked");
        Assert.Single(GameRun.Sent("resettraining"));
        Assert.Contains("trainingComp/currentPointsLabel: 10", GameRun.Screen);
        Assert.Contains("setButtonLabel: SET TRAININGS", GameRun.Screen);

        // Leaving with points assigned but not set asks first.
        GameRun.Call("TrainingBarBehaviour.OnIncreaseButtonDown");
        GameRun.Call("TrainingBarBehaviour.OnIncreaseButtonUp");
        // Leaving with unsaved points keeps the scene and asks first; the scene only changes once
        // the warning is accepted.
        GameRun.Call("StartClick");
        Assert.Equal("TrainningScene", GameRun.Scene);
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal("StartScene", GameRun.Scene);
        GameRun.NoErrors();
    }

    [Fact]
    public void TrainingsWhoseLockHasRunOutAreEditableAgain()
    {
        // A finish of 0 means the lock has expired, so edit false no longer blocks saving and the
        // reset popup stays closed.
        Start(("gettrainings", J("{'scriptData':{'trainings':{'defense':0,'progression':0,'attack':0,'physic':0,'points':10,'edit':false,'finish':0}}}")));
        GameRun.Call("TrainingsClick");
        GameRun.Call("TrainingBarBehaviour.OnIncreaseButtonDown");
        GameRun.Call("TrainingBarBehaviour.OnIncreaseButtonUp");
        Assert.Contains("recuperationBar/pointsLabel: 10", GameRun.Screen);
        GameRun.Call("SaveTraininigs");
        Assert.Single(GameRun.Sent("addtraining"));
        Assert.False(GameRun.Find<TrainingsResetPopupBehaviour>().gameObject.activeSelf);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheCalendarLeagueAndCupScenesCloseTheLoadingPopupAndTheLeagueTabsSwitch()
    {
        GameRun.Start();
        // Nothing in the game names the league and cup scenes; they are loaded as the engine would.
        foreach (string scene in new[] { "CalendarScene", "ChampionsScene", "LeagueScene" })
        {
            // The loading popup is shown before each scene loads, so each scene must be the one
            // that closes it.
            LoadingPopupBehaviour.Instance.Show();
            if (scene == "CalendarScene") GameRun.Call("CompetitionsBehaviour.GoToCalendarScene");
            else { SceneManager.LoadScene(scene); Engine.Settle(); }
            Assert.Equal(scene, GameRun.Scene);
            Assert.False(LoadingPopupBehaviour.Instance.IsShowing);
        }
        LeagueSceneBehaviour league = GameRun.Find<LeagueSceneBehaviour>();
        GameRun.Call("OnPrizesValueChanged true");
        Assert.True(Active(league, "prizesButtonOnText"));
        // In Unity UI, a later sibling is drawn on top, so the selected tab's object must sit
        // after the other's.
        Assert.True(league.transform.Find("prizesButtonTrans").GetSiblingIndex() > league.transform.Find("leagueButtonTrans").GetSiblingIndex());
        GameRun.Call("OnPrizesValueChanged false");
        GameRun.Call("OnLeagueValueChanged true");
        Assert.False(Active(league, "prizesButtonOnText"));
        // Selecting the league tab reverses the order, bringing the league button to the front.
        Assert.True(league.transform.Find("prizesButtonTrans").GetSiblingIndex() < league.transform.Find("leagueButtonTrans").GetSiblingIndex());
        GameRun.NoErrors();
    }
}
