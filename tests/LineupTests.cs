/*
 * Plays the line-up and manager screens through GameRun: cards are moved by calling the drag and
 * drop handlers a pointer would, and drinks and equipment are applied to players. The tests check
 * the screen, the formation label and the requests sent. All line-up moves go out in the single
 * changeteamplayers request sent by StartClick, which is not sent when the team has no goalkeeper.
 * Error replies swapped in with GameRun.Data show that a refused drink leaves the player as he
 * was.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Line-up, player popup and manager screen.</summary>
public class LineupTests
{
    private static LineUpCard Card(string name)
    {
        // First LineUpCard anywhere, active or not, whose player's card has this short name; First
        // throws when none matches, failing the test at the lookup.
        return Engine.AllObjects(true).SelectMany(g => g.GetComponents<LineUpCard>()).First(c => c.MyPlayer != null && c.MyPlayer.Card.Name == name);
    }

    /// <summary>The line-up screen with its cards dealt, once its loading screen is over (the scene's own call).</summary>
    private static void OpenLineUp(string data = null)
    {
        GameRun.Start(data);
        GameRun.Call("MenusButtonBehaviour.LineUpClick");
        GameRun.Call("LineupManager.OnLoadingScreenOver");
    }

    /// <summary>A card picked up and dropped: a pitch card by the drag on its pitch face, a bench or reserve card by
    /// its carousel, which hands it to the line-up.</summary>
    private static void Drag(LineUpCard card, System.Action drop)
    {
        // Find's result is used unchecked, so every card, on the bench or not, needs a
        // lineUpFieldCard child. Only whether that child has a FieldCardBehaviour tells a pitch
        // card from a carousel card.
        var face = card.transform.Find("lineUpFieldCard").GetComponents<FieldCardBehaviour>().FirstOrDefault();
        if (face != null) face.OnBeginDrag(null); else LineupManager.Instance.CardDragged = card.gameObject;
        drop();
        if (face != null) face.OnEndDrag(null); else card.OnEndDrag(null);
        Engine.Settle();
    }

    private static void Drop(LineUpCard card, LineUpCard target)
    {
        // The target's OnDrop gets an empty PointerEventData, so it learns which card moves from
        // the begin-drag or CardDragged step before it.
        Drag(card, () => target.OnDrop(new PointerEventData()));
    }

    private static void MoveToSlot(LineUpCard card, int slot)
    {
        // Drops on FieldManager's FieldSlotN child, N being the pitch slot number that the sent
        // situation uses for pitch players.
        Drag(card, () => GameRun.Find<FieldManager>().transform.Find("FieldSlot" + slot).GetComponent<FieldSlotBehaviour>().OnDrop());
    }

    private static Dictionary<string, object> Place(long teamSituation, long situation)
    {
        // Expected entry of the sent players map, built with longs as the numbers come back, so
        // Assert.Equal's dictionary comparison matches.
        return new Dictionary<string, object> { { "teamSituation", teamSituation }, { "situation", situation } };
    }

    [Fact]
    public void TheTeamIsDealtPlayersMoveBetweenPitchBenchAndReservesAndTheTeamIsSentOnLeaving()
    {
        OpenLineUp();
        Assert.Contains("lineUpNumTotal: 4-4-2", GameRun.Screen);
        Assert.Contains("FieldSlot5/FieldCard4/lineUpFieldCard/cardName: Ruiz", GameRun.Screen);

        // Dubois from the bench onto Ruiz in FieldSlot5: they swap, and Ruiz lands in bench Card2.
        Drop(Card("Dubois"), Card("Ruiz"));
        Assert.Contains("FieldSlot5/FieldCard4/lineUpFieldCard/cardName: Dubois", GameRun.Screen);
        Assert.Contains("BenchManager/Cards/carouselContent/Card2/playerCard/cardName: Ruiz", GameRun.Screen);

        // With called-up mode on, Berg and Kovac trade places, Berg ending in the bench's Card0
        // and Kovac in the called-up Card0.
        GameRun.Call("LineupManager.EnableCalledUpMode true");
        Drop(Card("Berg"), Card("Kovac"));
        Assert.Contains("BenchManager/Cards/carouselContent/Card0/playerCard/cardName: Berg", GameRun.Screen);
        Assert.Contains("CalledUpManager/Cards/carouselContent/Card0/playerCard/cardName: Kovac", GameRun.Screen);

        MoveToSlot(Card("Novak"), 13);
        // Moving Novak to slot 13 leaves one forward fewer and one midfielder more.
        Assert.Contains("lineUpNumTotal: 4-5-1", GameRun.Screen);

        GameRun.Call("MenusButtonBehaviour.StartClick");
        var sent = GameRun.Sent("changeteamplayers").Single().Attributes;
        Assert.Equal("4-5-1", sent["formation"]);
        var players = (Dictionary<string, object>)sent["players"];
        Assert.Equal(25, players.Count);
        // Entries read teamSituation 0 with the slot number for the pitch, 1 for the bench and 2
        // for the called-up row with the carousel index. For example, (0, 5) is for the player now
        // in FieldSlot5, (1, 2) for bench Card2, and (0, 13) for the one moved to slot 13.
        Assert.Equal(Place(0, 5), players["tc14"]);
        Assert.Equal(Place(1, 2), players["tc5"]);
        Assert.Equal(Place(1, 0), players["tc18"]);
        Assert.Equal(Place(2, 0), players["tc12"]);
        Assert.Equal(Place(0, 13), players["tc11"]);
        Assert.Equal("StartScene", GameRun.Scene);
        GameRun.NoErrors();
    }

    [Fact]
    public void MovesTheManagersRefuseStayRefusedAndATeamWithoutGoalkeeperIsNotSent()
    {
        OpenLineUp();
        // Ruiz dropped from the pitch onto Dubois is refused, unlike the opposite drop in the
        // first test: Ruiz stays in FieldSlot5 and Dubois in bench Card2.
        Drop(Card("Ruiz"), Card("Dubois"));
        Assert.Contains("FieldSlot5/FieldCard4/lineUpFieldCard/cardName: Ruiz", GameRun.Screen);
        Assert.Contains("BenchManager/Cards/carouselContent/Card2/playerCard/cardName: Dubois", GameRun.Screen);

        // Moving Novak to slot 22, where Santos plays, is refused too: Novak stays in FieldSlot24,
        // Santos stays in 22, and the formation still reads 4-4-2.
        MoveToSlot(Card("Novak"), 22);
        Assert.Contains("FieldSlot24/FieldCard10/lineUpFieldCard/cardName: Novak", GameRun.Screen);
        Assert.Contains("FieldSlot22/FieldCard9/lineUpFieldCard/cardName: Santos", GameRun.Screen);
        Assert.Contains("lineUpNumTotal: 4-4-2", GameRun.Screen);

        // Duarte to slot 3 turns 4-4-2 into 5-4-2, eleven outfield players, so he was the
        // goalkeeper. Leaving then shows NO GOALKEEPER, sends nothing and stays in LineUpScene.
        MoveToSlot(Card("Duarte"), 3);
        Assert.Contains("lineUpNumTotal: 5-4-2", GameRun.Screen);
        GameRun.Call("MenusButtonBehaviour.StartClick");
        Assert.Contains("WarningPopupBehaviour/titleLabel: NO GOALKEEPER", GameRun.Screen);
        Assert.Empty(GameRun.Sent("changeteamplayers"));
        Assert.Equal("LineUpScene", GameRun.Scene);
    }

    private static void DropDrink(string player)
    {
        // The card is handed the EnergyDrinkDragBehaviour's object as pointerDrag, the only data
        // this drop carries.
        Card(player).OnDrop(new PointerEventData { pointerDrag = GameRun.Find<EnergyDrinkDragBehaviour>().gameObject });
        Engine.Settle();
    }

    [Fact]
    public void AnEnergyDrinkOnATiredPlayerRestoresHisConditionAndWithNoneLeftThePopupOffersMore()
    {
        // The reply leaves no drinks and a condition of 100: Tanaka, sent as tc6, goes from 80 to
        // 100, the drink label reads 0, and with none left the popup offering more opens.
        OpenLineUp(GameRun.Data(("events/energydrinkforcondition.json",
            "{\"scriptData\":{\"energyDrinks\":0,\"achievementPoints\":0,\"conditionPlayer\":100}}")));
        Assert.Equal(80, Card("Tanaka").MyPlayer.Condition.ConditionValue);
        DropDrink("Tanaka");
        Assert.Equal("tc6", GameRun.Sent("energydrinkforcondition").Single().Attributes["idPlayer"]);
        Assert.Equal(100, Card("Tanaka").MyPlayer.Condition.ConditionValue);
        Assert.Contains("LineupManager/energyDrinksLabel: 0", GameRun.Screen);
        Assert.Contains("LineupManager/Statistic3/valueLabel: 50", GameRun.Screen);
        Assert.True(NoEnergyDrinksPopup.Instance.gameObject.activeSelf);
        GameRun.NoErrors();
    }

    [Fact]
    public void AFitPlayerTakesNoDrinkAndOneTheServerRefusesForWantOfDrinksOpensThePopup()
    {
        OpenLineUp(GameRun.Data(("events/energydrinkforcondition.json", "{\"error\":{\"error\":\"ERR010\"}}")));
        // Duarte is at full condition, so his drop is refused locally with a warning and no
        // request. Tanaka's drop is sent, but ERR010 comes back, opening the popup with 100
        // credits and leaving him at 80.
        DropDrink("Duarte");
        Assert.Contains("WarningPopupBehaviour/titleLabel: Full condition", GameRun.Screen);
        Assert.Empty(GameRun.Sent("energydrinkforcondition"));

        GameRun.Call("WarningPopupBehaviour.Close");
        DropDrink("Tanaka");
        Assert.True(NoEnergyDrinksPopup.Instance.gameObject.activeSelf);
        Assert.Contains("NoEnergyDrinksPopup/creditsLabel: 100", GameRun.Screen);
        Assert.Equal(80, Card("Tanaka").MyPlayer.Condition.ConditionValue);
    }

    private static EquipmentItemBehaviour Equipment(string id)
    {
        // Equipment item in the player popup's equipmentsContent whose card id matches; First
        // throws when the popup does not list it.
        return PlayerPopupBehaviour.Instance.transform.Find("equipmentsContent").GetComponentsInChildren<EquipmentItemBehaviour>().First(e => e.Card.Id == id);
    }

    [Fact]
    public void ThePlayerPopupShowsAPlayerEquipsHimAndCallsAMedicOrForWantOfALawyerOffersOne()
    {
        OpenLineUp();
        Card("Santos").OnClick(null);
        Engine.Settle();
        Assert.Contains("PlayerPopupBehaviour/playerName: Rui Santos", GameRun.Screen);
        Assert.Contains("PlayerPopupBehaviour/attackText: 52", GameRun.Screen);
        // Opening the popup fetches the equipment list exactly once.
        Assert.Single(GameRun.Sent("getequipments"));

        Equipment("e2").OnClick();
        Engine.Settle();
        var sent = GameRun.Sent("addequipment").Single().Attributes;
        Assert.Equal("tc10", sent["idTradingCard"]);
        Assert.Equal("e2", sent["idEquipment"]);
        // e2 adds 5 attack, from 52 to 57, and the pitch card's label shows 57 too, so the popup
        // and the line-up read the same player.
        Assert.Contains("PlayerPopupBehaviour/attackText: 57", GameRun.Screen);
        Assert.Contains("PlayerPopupBehaviour/equipmentDuration: 3 matches left", GameRun.Screen);
        Assert.Contains("FieldSlot22/FieldCard9/lineUpFieldCard/attackLabel: 57", GameRun.Screen);

        GameRun.Call("PlayerPopupBehaviour.Hide");
        Card("Costa").OnClick(null);
        Engine.Settle();
        Assert.Contains("PlayerPopupBehaviour/injuredText: 3 matches left", GameRun.Screen);
        // Costa, injured for 3 more matches, is sent to hospital as tc13; his Injured count goes
        // to 0, and the medics label reads 0 afterwards.
        GameRun.Call("PlayerPopupBehaviour.RecoverClick");
        Assert.Equal("tc13", GameRun.Sent("hospitalcardplayer").Single().Attributes["idCard"]);
        Assert.Equal(0, Card("Costa").MyPlayer.Condition.Injured);
        Assert.Contains("PlayerPopupBehaviour/medics: 0", GameRun.Screen);

        GameRun.Call("WarningPopupBehaviour.Close");
        GameRun.Call("PlayerPopupBehaviour.Hide");
        Card("Vidal").OnClick(null);
        GameRun.Call("PlayerPopupBehaviour.AppealClick");
        // With no lawyers the appeal sends nothing, and the helper popup offers some instead.
        Assert.Empty(GameRun.Sent("appealcardplayer"));
        Assert.Contains("HelperPopsUpManager/noHelperPopup/titleText: NO LAWYERS", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheSameEquipmentAgainIsRefusedAndAnotherOneReplacesItOnlyOnceAccepted()
    {
        OpenLineUp();
        Card("Santos").OnClick(null);
        Engine.Settle();
        Equipment("e2").OnClick();
        Engine.Settle();
        Equipment("e2").OnClick();
        Engine.Settle();
        // A second click on the e2 he already wears is refused locally, so there is still one
        // addequipment request.
        Assert.Contains("WarningPopupBehaviour/messageLabel: The player already wears this equipment.", GameRun.Screen);
        Assert.Single(GameRun.Sent("addequipment"));

        GameRun.Call("WarningPopupBehaviour.Close");
        Equipment("e4").OnClick();
        Engine.Settle();
        // A different item first asks for confirmation; only Accept sends the second request, for
        // e4.
        Assert.Single(GameRun.Sent("addequipment"));
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal("e4", GameRun.Sent("addequipment")[1].Attributes["idEquipment"]);
    }

    [Fact]
    public void TheManagerScreenShowsLevelProgressAndLineUpAndItsTabsSwitch()
    {
        GameRun.Start();
        GameRun.Call("MenusButtonBehaviour.ManagerClick");
        Assert.Equal("ManagerScene", GameRun.Scene);
        Assert.Contains("ManagerCompBehaviour/level: 1", GameRun.Screen);
        Assert.Contains("ManagerCompBehaviour/xpNext: 100", GameRun.Screen);
        Assert.Contains("ManagerCompBehaviour/teamRate: 1238", GameRun.Screen);
        Assert.Contains("ManagerCompBehaviour/formation: 4-4-2", GameRun.Screen);
        var slots = GameRun.Find<LineUpBehaviour>().GetComponentsInChildren<PreGameLineupPlayerBehaviour>(true);
        // Eleven slots are active, one per player of the 4-4-2 line-up, at exactly these indices.
        Assert.Equal(new[] { 0, 1, 2, 4, 5, 11, 12, 14, 15, 22, 24 }, Enumerable.Range(0, slots.Length).Where(i => slots[i].gameObject.activeSelf));

        var tabs = GameRun.Find<ManagerSceneBehaviour>().transform;
        GameRun.Call("ManagerSceneBehaviour.OnManagerValueChanged false");
        GameRun.Call("ManagerCompBehaviour.OnToggleChange false");
        GameRun.Call("ManagerSceneBehaviour.OnAchievementsValueChanged true");
        Assert.True(tabs.Find("achievementsButtonOnText").gameObject.activeSelf);
        Assert.False(tabs.Find("managerButtonOnText").gameObject.activeSelf);
        // With the achievements tab on, its on text shows and its button comes after the manager's
        // in sibling order, which in Unity UI draws it on top.
        Assert.True(tabs.Find("achievementsButtonTrans").GetSiblingIndex() > tabs.Find("managerButtonTrans").GetSiblingIndex());
        // The manager component's texts leave the screen along with its tab.
        Assert.DoesNotContain("ManagerCompBehaviour/level", GameRun.Screen);

        GameRun.Call("ManagerSceneBehaviour.OnAchievementsValueChanged false");
        GameRun.Call("ManagerSceneBehaviour.OnManagerValueChanged true");
        Assert.True(tabs.Find("managerButtonOnText").gameObject.activeSelf);
        Assert.False(tabs.Find("achievementsButtonOnText").gameObject.activeSelf);
        // Switching back reverses both the texts and the sibling order.
        Assert.True(tabs.Find("managerButtonTrans").GetSiblingIndex() > tabs.Find("achievementsButtonTrans").GetSiblingIndex());
        GameRun.NoErrors();
    }
}
