/*
 * Drives the shop, its offers and the friends screen through GameRun, calling behaviours by their
 * scene path and checking the text in GameRun.Screen and the events read back by key with
 * GameRun.Sent. Each test starts its own run, and some pass a data folder from GameRun.Data so
 * chosen replies answer differently. OpenShop must come first in the shop tests: it starts the
 * run, taps the store and hides the offers popup before any shop item is reached. Shown, BuyButton
 * and Friends are shared helpers for counting visible items, reading the stadium buy button and
 * building a friends reply.
 */
using System.IO;
using System.Linq;
using GameSparks;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Shop, offers and friends, from the start scene through the menu.</summary>
public class ShopFriendsTests
{
    /// <summary>
    /// Collects every component of type T from Engine.AllObjects(false), unlike Label in
    /// StoryTests, which passes true to reach hidden labels too; the array is empty when none are
    /// found, as the delete test expects.
    /// </summary>
    static T[] Shown<T>() where T : Component
    {
        return Engine.AllObjects(false).SelectMany(g => g.GetComponents<T>()).ToArray();
    }

    /// <summary>
    /// Looks the button up again on each call, so each check after a ShowConfirmationPopup reads
    /// the button for the stadium just picked.
    /// </summary>
    static UnityEngine.UI.Button BuyButton()
    {
        return GameRun.Find<StadiumConfirmationPopupBehaviour>().transform.Find("buyButton").GetComponent<UnityEngine.UI.Button>();
    }

    /// <summary>
    /// Starts a fresh run on the given data, taps the store, then hides the offers popup so the
    /// shop items under it can be called; the later paths assume this order.
    /// </summary>
    static void OpenShop(string data = null)
    {
        GameRun.Start(data);
        GameRun.Call("StoreClick");
        GameRun.Call("OffersPopupBehaviour.Hide");
    }

    [Fact]
    public void TheShopSellsForCreditsRefusesWhatThePlayerCannotPayAndLeavesMoneyPurchasesUnpaid()
    {
        OpenShop();
        // The resources group opens with the tickets item first.
        GameRun.Call("BuyResources");
        Assert.Contains("itemName: TICKETS", GameRun.Screen);
        // ShopItem(Clone) with no index is the first clone in the group.
        GameRun.Call("ShopSceneBehaviour/resourcesShopGroup/contentRectTrans/ShopItem(Clone)/ShopItemBehaviour.ShowConfirmationPopup");
        GameRun.Call("ConfirmationPopupBehaviour.Buy");
        // A credits item goes out as buyitem with its shop id, 121 for the tickets.
        Assert.Equal("121", GameRun.Sent("buyitem").Single().Attributes["idShopItem"]);
        Assert.Contains("ShopSceneBehaviour/credits: 60", GameRun.Screen);
        Assert.Contains("ShopSceneBehaviour/tickets: 10", GameRun.Screen);

        // [2] is the second clone, in the same form OpenTrophy in StoryTests builds: no index for
        // the first, 1-based after that.
        GameRun.Call("ShopSceneBehaviour/resourcesShopGroup/contentRectTrans/ShopItem(Clone)[2]/ShopItemBehaviour.ShowConfirmationPopup");
        GameRun.Call("ConfirmationPopupBehaviour.Buy");
        // Still a single buyitem: the item the player cannot pay for is refused on the client and
        // a warning about credits is shown instead.
        Assert.Single(GameRun.Sent("buyitem"));
        Assert.Contains("enough credits", GameRun.Screen);
        // Accepting the warning moves to the card credits group, where credits are sold for money.
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Contains("itemName: CARD CREDITS", GameRun.Screen);

        GameRun.Call("ShopSceneBehaviour/creditsShopGroup/contentRectTrans/ShopItem(Clone)/ShopItemBehaviour.ShowConfirmationPopup");
        // A money item shows a euro price with a comma decimal and no tickets amount.
        Assert.Contains("ConfirmationPopupBehaviour/price: 0,99 €", GameRun.Screen);
        Assert.DoesNotContain("ticketsAmount", GameRun.Screen);
        // Buy only sends a prepurchase for item 101; with no Store.PayNextPurchase beforehand, as
        // the offers test makes, no buyshopitem follows and the screen says the purchase was not
        // completed.
        GameRun.Call("ConfirmationPopupBehaviour.Buy");
        Assert.Equal("101", GameRun.Sent("prepurchase").Single().Attributes["idShopItem"]);
        Assert.Empty(GameRun.Sent("buyshopitem"));
        Assert.Contains("not completed", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void StadiumsShowTheCurrentOneAndOnlyTheNextOneWithinTheLevelIsBought()
    {
        // The Replace needs the exact text "level": 1, in the shipped getme; without it the level
        // stays as shipped.
        string getme = File.ReadAllText(Path.Combine(GameRun.ShippedData, "events", "getme.json"));
        // At level 4 the buyitem reply sets stadium 2, 50 credits and 5 achievement points, which
        // the CurrentStadium and credits checks read back.
        OpenShop(GameRun.Data(("events/getme.json", getme.Replace("\"level\": 1,", "\"level\": 4,")),
            ("events/buyitem.json", "{\"scriptData\": {\"idStadium\": 2, \"credits\": 50, \"achievementPoints\": 5}}")));
        GameRun.Find<StadiumsGroupBehaviour>().Show();
        Engine.Settle();
        var stadiums = Shown<ShopStadiumItemBehaviour>();
        // Of the three stadiums shown, the third cannot be bought at this level and the second
        // can, as the buy button's interactable state shows.
        Assert.Equal(3, stadiums.Length);
        stadiums[2].ShowConfirmationPopup();
        Assert.False(BuyButton().interactable);
        stadiums[1].ShowConfirmationPopup();
        Assert.True(BuyButton().interactable);
        GameRun.Call("StadiumConfirmationPopupBehaviour.Buy");
        // Stadium ids go out with an s prefix, here s2, unlike the numeric shop ids.
        Assert.Equal("s2", GameRun.Sent("buyitem").Single().Attributes["idShopItem"]);
        Assert.Equal(2, Account.Instance.CurrentStadium);
        Assert.Contains("ShopSceneBehaviour/credits: 50", GameRun.Screen);

        // Finances names the current stadium, and OnNextButtonClicked steps to the next one.
        GameRun.Call("FinancesClick");
        Assert.Contains("currentStadiumNameLabel: Estadio del Puerto", GameRun.Screen);
        GameRun.Call("OnNextButtonClicked");
        Assert.Contains("currentStadiumNameLabel: Gran Estadio", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void OffersShowAtTheStartAndInTheShopAVideoWithNoAdSaysSoAndAPaidOfferReachesTheServer()
    {
        // News comes back empty and the reward state has reward null; after the notification is
        // accepted, the video offer is on screen.
        GameRun.Start(GameRun.Data(("events/getnews.json", "{\"scriptData\": {\"notifications\": []}}"),
            ("events/getfidalization.json", "{\"scriptData\": {\"state\": {\"numDays\": 1}, \"timeLeft\": 60000, \"reward\": null}}")));
        GameRun.Call("RewardsNotificationManager.OnAccept");
        Assert.Contains("Watch a video and get 2 energy drinks", GameRun.Screen);
        // With no ad to play, the offer shows a warning and no getvideoreward is sent.
        GameRun.Call("OfferPanelBehaviour.ButtonClicked");
        Assert.Contains("There are no videos", GameRun.Screen);
        Assert.Empty(GameRun.Sent("getvideoreward"));
        GameRun.Call("WarningPopupBehaviour.Accept");

        GameRun.Call("StoreClick");
        Assert.Contains("offerPanel/messageLabel: 500 credits and a premium envelope for only 2,99 €", GameRun.Screen);
        Assert.Contains("OfferItem(Clone)/price: 2,99 €", GameRun.Screen);
        // Makes the next purchase go through, so this time the prepurchase is followed by
        // buyshopitem.
        Store.PayNextPurchase();
        GameRun.Call("OfferPanelBehaviour.ButtonClicked");
        var bought = GameRun.Sent("buyshopitem").Single().Attributes;
        // The buyshopitem carries prepurchase pp1 with shop item 201, and credits then read 600.
        Assert.Equal(("pp1", "201"), ((string)bought["idPrePurchase"], (string)bought["idShopItem"]));
        Assert.Contains("ShopSceneBehaviour/credits: 600", GameRun.Screen);
        GameRun.NoErrors();
    }

    /// <summary>
    /// Builds a getfriends reply with friends f1 to f(count), named friend1 onward, each reusing
    /// the crest text of the shipped reply.
    /// </summary>
    static string Friends(int count)
    {
        string crest = File.ReadAllText(Path.Combine(GameRun.ShippedData, "events", "getfriends.json"));
        // The cut runs from the first "crest" key to just before the last }}], so it assumes the
        // crest is the last field of the last friend and drops the closing }} of crest and friend,
        // which each generated entry adds back.
        crest = crest.Substring(crest.IndexOf("\"crest\""));
        crest = crest.Substring(0, crest.LastIndexOf("}}]"));
        var friends = Enumerable.Range(1, count).Select(i => "{\"idUser\": \"f" + i + "\", \"publicName\": \"friend" + i
            + "\", \"level\": 1, \"teamQuality\": 10, \"MatchHome\": null, \"MatchOut\": null, \"played\": false, " + crest + "}}");
        // The 130 friend points are what the prizes popup shows.
        return "{\"scriptData\": {\"pointsFriends\": 130, \"endSeason\": 0, \"resetDate\": 0, \"friends\": [" + string.Join(",", friends) + "]}}";
    }

    [Fact]
    public void FriendsArePagedUsersSearchedAndInvitedPrizesShownAndTheFacebookInviteEndsCancelled()
    {
        // With twelve friends and ten shown per page there are two pages, the second holding f11
        // and f12.
        GameRun.Start(GameRun.Data(("events/getfriends.json", Friends(12))));
        GameRun.Call("FriendlyClick");
        // Both countdowns start at 0, end a second later and each fetches the friends again.
        Assert.Equal(3, GameRun.Sent("getfriends").Count);
        Assert.Contains("numFriends: 12/50", GameRun.Screen);
        Assert.Equal(10, Shown<FriendItemBehaviour>().Length);
        GameRun.Call("FriendsComponentBehaviour.NextPageButton");
        Assert.Equal(new[] { "f11", "f12" }, Shown<FriendItemBehaviour>().Select(f => f.Id));
        Assert.Contains("numPag: 2/2", GameRun.Screen);

        GameRun.Call("ShowPrizesPopup");
        Assert.Contains("FriendsPrizesPopupBehaviour/friendPointsLabel: 130", GameRun.Screen);
        Assert.Contains("Milestone2/pointsLabel: 600", GameRun.Screen);

        GameRun.Call("InviteFriendsByFB");
        // The Facebook invite is checked on GameServer.Received by event key: no
        // addfacebookfriends request goes out, the invite ending cancelled.
        Assert.DoesNotContain(GameServer.Received, r => r.EventKey == "addfacebookfriends");

        GameRun.Call("ShowUsersSearch");
        // A search before any name is set sends nothing; SetName supplies the text that searchuser
        // then carries.
        GameRun.Call("UserSearchBehaviour.Search");
        Assert.Empty(GameRun.Sent("searchuser"));
        GameRun.Call("UserSearchBehaviour.SetName striker");
        GameRun.Call("UserSearchBehaviour.Search");
        Assert.Equal("striker", GameRun.Sent("searchuser").Single().Attributes["name"]);
        Assert.Contains("UserItem(Clone)/teamName: Striker FC", GameRun.Screen);
        GameRun.Call("UserItemBehaviour.GetUser");
        Assert.Contains("UserPopupBehaviour/friendName: Striker FC", GameRun.Screen);
        GameRun.Call("UserPopupBehaviour.InviteFriend");
        // u3 is the user the search opened; the delete test rewrites the same shipped getuser to
        // u2.
        Assert.Equal("u3", GameRun.Sent("addfriend").Single().Attributes["idFriend"]);
        Assert.Contains("Invitation sent", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void DeletingAFriendFromItsPopupTakesItOffTheList()
    {
        string user = File.ReadAllText(Path.Combine(GameRun.ShippedData, "events", "getuser.json"));
        // Turns the shipped user into a friend, id u2 with isFriend true, so the delete sends that
        // id.
        GameRun.Start(GameRun.Data(("events/getuser.json", user.Replace("\"u3\"", "\"u2\"").Replace("\"isFriend\": false", "\"isFriend\": true"))));
        GameRun.Call("FriendlyClick");
        GameRun.Call("FriendItemBehaviour.GetUser");
        GameRun.Call("UserPopupBehaviour.RemoveFriend");
        // The removal only goes out once its warning is accepted.
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal("u2", GameRun.Sent("deletefriend").Single().Attributes["idFriend"]);
        Assert.Empty(Shown<FriendItemBehaviour>());
        Assert.Contains("numFriends: 0/50", GameRun.Screen);
        Assert.False(UserPopupBehaviour.Instance.gameObject.activeSelf);
    }
}
