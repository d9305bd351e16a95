/*
 * Plays three card screens through GameRun as a player would: the album with its paging and
 * upgrade popup, the signed-up screen where album players trade places with the team, and envelope
 * opening. Each test starts the game and opens a screen by its menu call. It then acts through the
 * behaviours' own handlers and checks the screen text, the requests that reached GameServer and
 * the Account. Some replies are replaced with GameRun.Data to force a small album or a server
 * error, and those tests check that a refusal leaves the screen and the sent data unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Cards: the album and its card popup, the envelopes, the signed-up players.</summary>
public class CardsTests
{
    /// <summary>
    /// Returns the first T on the objects from Engine.AllObjects(false) that matches which, where
    /// GameRun.Find passes true. First throws when nothing matches, so a wrong name fails the test
    /// at the lookup.
    /// </summary>
    private static T Shown<T>(System.Func<T, bool> which) where T : Component
    {
        return Engine.AllObjects(false).SelectMany(g => g.GetComponents<T>()).First(which);
    }

    private static AlbumPageElementBehaviour Album(string name)
    {
        // Matches the card's short name; the popup for the same card shows the full name, as with
        // Petrov and Ivan Petrov.
        return Shown<AlbumPageElementBehaviour>(e => e.MyCard.Name == name);
    }

    [Fact]
    public void TheAlbumShowsTheCardsPageByPageAndAnOwnedPlayerOpensItsPopupWhereItIsUpgraded()
    {
        GameRun.Start();
        GameRun.Call("MenusButtonBehaviour.AlbumClick");
        Assert.Contains("infoPages: Page 1 / 5", GameRun.Screen);
        Assert.Contains("Slot3/Element/Player/cardName: Duarte", GameRun.Screen);
        GameRun.Call("AlbumPageBehaviour.OnNextPageClick");
        Assert.Contains("infoPages: Page 2 / 5", GameRun.Screen);
        // The album has five pages, and slot numbering starts again at Slot0 on each page.
        Assert.Contains("Slot0/Element/Player/cardName: Fischer", GameRun.Screen);

        Album("Petrov").OnPointerClick(null);
        Engine.Settle();
        Assert.Contains("CardPopupBehaviour/playerName: Ivan Petrov", GameRun.Screen);
        GameRun.Call("CardPopupBehaviour.Upgrade");
        var sent = GameRun.Sent("evolutioncard").Single().Attributes;
        // The upgrade sends the card id, one token and inLineUp 0, all as longs. Afterwards the
        // popup's credits read 400 and the album element, found again, reads level 1.
        Assert.Equal(new object[] { "p27", 1L, 0L }, new[] { sent["idCard"], sent["tokens"], sent["inLineUp"] });
        Assert.Contains("cardCreditsToShow: 400", GameRun.Screen);
        Assert.Equal(1, ((PlayerCard)Album("Petrov").MyCard).Level);
        GameRun.NoErrors();
    }

    [Fact]
    public void ACardNotOwnedIsShadowedAndOpensNothingAndTheAlbumsEndsHideTheirArrows()
    {
        GameRun.Start(GameRun.Data(("events/getalbum.json",
            "{\"scriptData\":{\"album\":{\"players\":[{\"id\":\"p1\",\"quantity\":3,\"level\":0,\"inTeam\":true}],\"equipments\":[],\"stadiums\":[]}}}")));
        GameRun.Call("MenusButtonBehaviour.AlbumClick");
        var page = GameRun.Find<AlbumPageBehaviour>().transform;
        Assert.False(page.Find("prevPageButton").gameObject.activeSelf);
        Assert.Contains("Slot3/Element/Player/tokensLabel: 3", GameRun.Screen);
        Assert.DoesNotContain("Slot2/Element/Player/tokensLabel", GameRun.Screen);
        // Kovac has no entry in this album reply, so clicking his card leaves the popup closed.
        Album("Kovac").OnPointerClick(null);
        Assert.False(CardPopupBehaviour.Instance.gameObject.activeSelf);

        // Five next clicks from page 1 of 5: four reach page 5, and the fifth, on the last page,
        // leaves it there, where the forward arrow is hidden.
        for (int i = 0; i < 5; i++) GameRun.Call("AlbumPageBehaviour.OnNextPageClick");
        Assert.Contains("infoPages: Page 5 / 5", GameRun.Screen);
        Assert.False(page.Find("nextPageButton").gameObject.activeSelf);
    }

    [Fact]
    public void AnUpgradeTheServerRefusesShowsTheErrorAndLeavesTheCard()
    {
        GameRun.Start(GameRun.Data(("events/evolutioncard.json", "{\"error\":{\"code\":\"ERR020\"}}")));
        GameRun.Call("MenusButtonBehaviour.AlbumClick");
        Album("Ortiz").OnPointerClick(null);
        Assert.DoesNotContain("sa_", GameRun.Screen);
        GameRun.Call("CardPopupBehaviour.Upgrade");
        // With ERR020 as the reply the warning opens, and the popup keeps its 2 tokens, its 500
        // credits and level 0, so a refused upgrade spends nothing.
        Assert.True(WarningPopupBehaviour.Instance.gameObject.activeSelf);
        Assert.Contains("CardPopupBehaviour/visualCard/tokensLabel: 2", GameRun.Screen);
        Assert.Contains("cardCreditsToShow: 500", GameRun.Screen);
        Assert.Equal(0, ((PlayerCard)Album("Ortiz").MyCard).Level);
    }

    /// <summary>Drags a player of one signed-up window onto a slot of the other, as the pointer would.</summary>
    private static void Drag(string from, string to)
    {
        // The source slot's pointer-down, the manager's begin-drag and the target's drop run in
        // this order, all with null event data. The drop therefore works only from what the first
        // two calls set, and Settle lets the swap reach the screen.
        Shown<WindowSlotBehaviour>(w => w.transform.Path().EndsWith(from)).OnPointerDown(null);
        GameRun.Find<SignedUpManager>().OnBeginDrag(null);
        Shown<WindowSlotBehaviour>(w => w.transform.Path().EndsWith(to)).OnDrop(null);
        Engine.Settle();
    }

    private static Dictionary<string, object> SentTeam(out List<object> playersOut)
    {
        // Single fails unless exactly one changealbumplayers request went out, so every caller
        // also checks that leaving sent the change once.
        var sent = GameRun.Sent("changealbumplayers").Single().Attributes;
        playersOut = (List<object>)sent["playersOut"];
        return (Dictionary<string, object>)sent["playersChanges"];
    }

    [Fact]
    public void ASignedUpPlayerSwapsWithOneOfTheTeamAndTheChangeIsSentOnLeaving()
    {
        GameRun.Start();
        GameRun.Call("MenusButtonBehaviour.SignedUpClick");
        Assert.Contains("SignedUpAlbumManager/Slot0/Player/cardName: Ortiz", GameRun.Screen);
        Assert.Contains("SignedUpLinedUpManager/Slot0/Player/cardName: Duarte", GameRun.Screen);

        // Ortiz from the album's first slot is dropped on Duarte in the line-up's first slot; they
        // trade places and the team value label falls to 1223.
        Drag("SignedUpAlbumManager/Slot0", "SignedUpLinedUpManager/Slot0");
        Assert.Contains("SignedUpAlbumManager/Slot0/Player/cardName: Duarte", GameRun.Screen);
        Assert.Contains("SignedUpLinedUpManager/Slot0/Player/cardName: Ortiz", GameRun.Screen);
        Assert.Contains("currentTeamValueLabel: 1223", GameRun.Screen);

        GameRun.Call("MenusButtonBehaviour.StartClick");
        var team = SentTeam(out List<object> playersOut);
        // Leaving sends 25 playersChanges entries, with pp26 at situation 0 and no pp1, and lists
        // tc1 in playersOut. The account's rate afterwards, 1239, differs from the 1223 the label
        // showed, so it is not copied from the label.
        Assert.Equal(25, team.Count);
        Assert.Equal(0L, ((Dictionary<string, object>)team["pp26"])["situation"]);
        Assert.False(team.ContainsKey("pp1"));
        Assert.Equal(new object[] { "tc1" }, playersOut);
        Assert.Equal("StartScene", GameRun.Scene);
        Assert.Equal(1239, Account.Instance.TeamRate);
        GameRun.NoErrors();
    }

    [Fact]
    public void AChangeOverTheTeamValueOrOfASanctionedPlayerIsRefusedWithItsReason()
    {
        GameRun.Start();
        GameRun.Call("MenusButtonBehaviour.SignedUpClick");
        // The strikers filter is the IdentifiableButtonBehaviour with ButtonId 3 under
        // filtersButtonHolder, handed to OnFilterClick as the event's selectedObject.
        var strikers = Shown<IdentifiableButtonBehaviour>(b => b.ButtonId == 3 && b.transform.Path().Contains("filtersButtonHolder"));
        GameRun.Find<SignedUpAlbumManager>().OnFilterClick(new UnityEngine.EventSystems.BaseEventData { selectedObject = strikers.gameObject });
        // Dropping the first filtered player on Slot9 is refused with a TEAM VALUE popup; Santos
        // stays and the value stays at 1238.
        Drag("SignedUpAlbumManager/Slot0", "LineUpColumn/Slot9");
        Assert.Contains("InvalidChangePopupBehaviour/title: TEAM VALUE", GameRun.Screen);
        Assert.Contains("LineUpColumn/Slot9/Player/cardName: Santos", GameRun.Screen);
        Assert.Contains("currentTeamValueLabel: 1238", GameRun.Screen);

        GameRun.Call("InvalidChangePopupBehaviour.Close");
        // The second refusal is about the player leaving: Vidal in Slot7 is sanctioned for two
        // more matches, so he cannot be swapped out.
        Drag("SignedUpAlbumManager/Slot1", "LineUpColumn/Slot7");
        Assert.Contains("InvalidChangePopupBehaviour/message: He can't leave the team: sanctioned for 2 more matches.", GameRun.Screen);
        Assert.Contains("LineUpColumn/Slot7/Player/cardName: Vidal", GameRun.Screen);

        // The refused drops still count as a change, so the team goes back unchanged.
        GameRun.Call("MenusButtonBehaviour.StartClick");
        Assert.True(SentTeam(out List<object> playersOut).ContainsKey("pp9"));
        Assert.Empty(playersOut);
    }

    [Fact]
    public void AClearedLineUpIsNotSentAndLeavingItKeepsTheTeamValue()
    {
        GameRun.Start();
        GameRun.Call("MenusButtonBehaviour.SignedUpClick");
        // Clearing lowers the value label to 698 but leaves Vidal, the sanctioned player, in
        // Slot7.
        GameRun.Call("SignedUpLinedUpManager.OnClearButtonClicked");
        Assert.Contains("currentTeamValueLabel: 698", GameRun.Screen);
        Assert.Contains("LineUpColumn/Slot7/Player/cardName: Vidal", GameRun.Screen);

        GameRun.Call("MenusButtonBehaviour.StartClick");
        // With too few players the warning opens and accepting it still moves to StartScene.
        // Nothing is sent, and the account keeps 1238 rather than the 698 shown.
        Assert.Contains("WarningPopupBehaviour/titleLabel: NOT ENOUGH PLAYERS", GameRun.Screen);
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal("StartScene", GameRun.Scene);
        Assert.Empty(GameRun.Sent("changealbumplayers"));
        Assert.Equal(1238, Account.Instance.TeamRate);
    }

    [Fact]
    public void AnEnvelopeIsOpenedAndItsCardsTakenOneByOneByTapsUntilTheEnvelopeCountGoesDown()
    {
        GameRun.Start();
        GameRun.Call("PacketsButtonBehaviour.OnClick");
        GameRun.Call("PacketsSceneBehaviour.OnPacketClick");
        Assert.Equal(1L, GameRun.Sent("openenvelope").Single().Attributes["envelopeIndex"]);
        // The ends of the cards' animations are typed, as their events would call them: each card is tapped to be
        // uncovered and tapped again to be taken, and a repeat's coins pay out at the end of theirs.
        const string packet = "PacketsSceneBehaviour/Packet1/";
        GameRun.Call(packet + "Card0/PacketCardBehaviour.OnAnimEnded");
        string[] names = { "Ortiz", "Silva", "Boots", "Lindqvist", "Captain's armband" };
        // Card i's uncovered name is checked against names[i], so the array's order is the order
        // the cards are dealt.
        for (int i = 0; i < 5; i++)
        {
            string card = packet + "Card" + i;
            GameRun.Call("tap " + card);
            Assert.Contains("/cardName: " + names[i], GameRun.Screen);
            GameRun.Call(card + "/PacketCardBehaviour.OnAnimEnded");
            GameRun.Call("tap " + card);
            GameRun.Call("PacketsSceneBehaviour/coinsAnimator/CoinsAnimationBehaviour.OnAnimationFinished");
            GameRun.Call(card + "/PacketCardBehaviour.OnAnimEnded");
        }
        // After the five cards, the envelope count drops from the two that the failure test shows
        // to one, and the escudos counter reads 540.
        Assert.Contains("PacketsSceneBehaviour/title: You have 1 envelope", GameRun.Screen);
        Assert.Contains("escudosIncrementAnimator/amountLabel: 540", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void AnEnvelopeThatFailsToOpenShowsTheErrorAndCanBeOpenedAgain()
    {
        GameRun.Start(GameRun.Data(("events/openenvelope.json", "{\"error\":{\"code\":\"ERR001\"}}")));
        GameRun.Call("PacketsButtonBehaviour.OnClick");
        GameRun.Call("PacketsSceneBehaviour.OnPacketClick");
        // ERR001 opens the warning; after accepting, the count still reads 2, and a second click
        // sends a second openenvelope request.
        Assert.True(WarningPopupBehaviour.Instance.gameObject.activeSelf);
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Contains("PacketsSceneBehaviour/title: You have 2 envelopes", GameRun.Screen);
        GameRun.Call("PacketsSceneBehaviour.OnPacketClick");
        Assert.Equal(2, GameRun.Sent("openenvelope").Count);
    }
}
