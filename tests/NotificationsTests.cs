/*
 * Covers the notifications scene's three tabs and the news popup at start, by overriding server
 * replies as JSON strings. The tabs are my-team (paged, read, delete and delete-all), friends
 * (accepting a request) and generic (read-all and a shop action). Row is one unread my-team
 * notification whose type field is swapped to choose the popup's action. MyTeamReply wraps rows
 * into a page reply, and LastSent reads one attribute from the most recent request of a kind. The
 * news tests check that the daily-prize fetch, getfidalization, only happens after the news is
 * dealt with.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Notifications and news, from the start through the menu's notifications button.</summary>
public class NotificationsTests
{
    /// <summary>
    /// A shared error body; putting it in an event reply makes that request fail.
    /// </summary>
    private const string Error = "{\"error\": {\"error\": \"ERR010\"}}";
    /// <summary>
    /// Has id my1 and is unread. Type 4 gives the injury texts and title; the finances test swaps 4
    /// for 3 to reach the stadiums instead.
    /// </summary>
    private const string Row = "{\"_id\": {\"$oid\": \"my1\"}, \"subjectText\": \"notif_injury_title\", \"subjectParams\": [],"
        + " \"bodyText\": \"notif_injury_msg\", \"bodyParams\": [], \"date\": 1700000000000, \"read\": false, \"type\": 4}";

    private static void OpenNotifications(string data = null)
    {
        GameRun.Start(data);
        GameRun.Call("MenusButtonBehaviour.NotificationsClick");
        Assert.Equal("NotificationsScene", GameRun.Scene);
    }

    private static string MyTeamReply(int perPage, int total, string rows)
    {
        // Unread is always 1, whatever rows are passed, and the page count comes from the total
        // and the items per page.
        return "{\"scriptData\": {\"itemsPerPage\": " + perPage + ", \"numNotifications\": " + total + ", \"unread\": 1, \"notifications\": [" + rows + "]}}";
    }

    /// <summary>
    /// Last throws if no request of that kind was sent.
    /// </summary>
    private static object LastSent(string key, string attribute) { return GameRun.Sent(key).Last().Attributes[attribute]; }

    [Fact]
    public void TheTabsListReadDeleteAndActOnTheirNotifications()
    {
        OpenNotifications();
        Assert.Contains("MyTeamNotificationsBehaviour/pageText: 1/2", GameRun.Screen);
        Assert.Contains("myTeamNotReadLabelOn: 1", GameRun.Screen);
        GameRun.Call("MyTeamNotificationsBehaviour.ShowNextPage");
        // Pages are counted from zero, so showing the second page requests page 1.
        Assert.Equal(1L, LastSent("getmynotificationsx", "page"));
        Assert.Contains("MyTeamNotificationsBehaviour/pageText: 2/2", GameRun.Screen);

        GameRun.Call("MyTeamNotificationItemBehaviour.ShowNotificationPopup");
        // Opening the popup marks the notification read by id, which removes the tab's unread
        // label.
        Assert.Equal("my1", LastSent("readmynotification", "idNotification"));
        Assert.DoesNotContain("myTeamNotReadLabelOn", GameRun.Screen);
        Assert.Contains("NotificationPopupBehaviour/titleText: Injured players", GameRun.Screen);
        GameRun.Call("MyTeamNotificationItemBehaviour.Delete");
        Assert.Equal("my1", LastSent("deletemynotification", "idNotification"));
        // Three fetches happen: the first page, the next page, and a fetch again after the delete.
        Assert.Equal(3, GameRun.Sent("getmynotificationsx").Count);
        GameRun.Call("MyTeamNotificationsBehaviour.DeleteAll");
        Assert.Single(GameRun.Sent("deleteallmynotifications"));
        Assert.DoesNotContain("MyTeamNotificationItem", GameRun.Screen);

        GameRun.Call("NotificationsSceneBehaviour.OnFriendsClick");
        GameRun.Call("FriendsNotificationItemBehaviour.ShowNotificationPopup");
        // Action1 on a friend request accepts it, shows a confirmation, and fetches the friends
        // list again.
        GameRun.Call("NotificationPopupBehaviour.Action1");
        Assert.Equal(1L, LastSent("acceptfriend", "accept"));
        Assert.Contains("Friend added", GameRun.Screen);
        Assert.Equal(2, GameRun.Sent("getfriendsnotificationsx").Count);

        GameRun.Call("NotificationsSceneBehaviour.OnGenericClick");
        Assert.Contains("GenericNotificationItem(Clone)/title: New in the shop", GameRun.Screen);
        GameRun.Call("GenericNotificationsBehaviour.ReadAll");
        Assert.Single(GameRun.Sent("readallnotifications"));
        Assert.DoesNotContain("generalNotReadLabel", GameRun.Screen);
        GameRun.Call("GenericNotificationItemBehaviour.ShowNotificationPopup");
        // A generic notification's popup has no Reject button, and its action opens the shop.
        Assert.DoesNotContain("Reject", GameRun.Screen);
        GameRun.Call("NotificationPopupBehaviour.Action1");
        Assert.Equal("ShopScene", GameRun.Scene);
        GameRun.NoErrors();
    }

    [Fact]
    public void AFinancesNotificationLeadsToTheStadiums()
    {
        // A single row of type 3, with two items per page and a total of one.
        OpenNotifications(GameRun.Data(("events/getmynotificationsx.json", MyTeamReply(2, 1, Row.Replace("\"type\": 4", "\"type\": 3")))));
        GameRun.Call("MyTeamNotificationItemBehaviour.ShowNotificationPopup");
        GameRun.Call("NotificationPopupBehaviour.Action1");
        Assert.Equal("StadiumsScene", GameRun.Scene);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheNewsShowAtTheStartAndAcceptingThemGoesOn()
    {
        GameRun.Start();
        Assert.Contains("newsPopup/newsTitle: Season two", GameRun.Screen);
        // The daily prize is not fetched while the news popup is still open.
        Assert.Empty(GameRun.Sent("getfidalization"));
        GameRun.Call("NewsPopupBehaviour.OnAccept");
        Assert.DoesNotContain("newsTitle", GameRun.Screen);
        Assert.Single(GameRun.Sent("getfidalization"));
    }

    [Fact]
    public void NoNewsOrAFailedFetchGoStraightOnAndACriticalNewsQuits()
    {
        // An empty news list skips the popup and fetches the daily prize straight away.
        GameRun.Start(GameRun.Data(("events/getnews.json", "{\"scriptData\": {\"notifications\": []}}")));
        Assert.DoesNotContain("newsTitle", GameRun.Screen);
        Assert.Single(GameRun.Sent("getfidalization"));

        GameRun.Start(GameRun.Data(("events/getnews.json", Error)));
        // A failed news fetch shows the warning but still goes on to the daily prize.
        Assert.True(WarningPopupBehaviour.Instance.gameObject.activeSelf);
        Assert.Single(GameRun.Sent("getfidalization"));

        // News marked exit makes accepting it request a quit, and no daily prize is fetched after
        // that.
        GameRun.Start(GameRun.Data(("events/getnews.json", "{\"scriptData\": {\"notifications\": [{\"subjectText\": \"Update\","
            + " \"bodyText\": \"Update the game\", \"exit\": true}]}}")));
        GameRun.Call("NewsPopupBehaviour.OnAccept");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(GameRun.Sent("getfidalization"));
    }

    [Fact]
    public void PagesRoundUpAndDeletingTheLastRowOfTheFirstPageFetchesItAgain()
    {
        OpenNotifications(GameRun.Data(("events/getmynotificationsx.json", MyTeamReply(10, 21, Row))));
        // A total of 21 at 10 per page rounds up to 3 pages.
        Assert.Contains("MyTeamNotificationsBehaviour/pageText: 1/3", GameRun.Screen);
        GameRun.Call("MyTeamNotificationItemBehaviour.Delete");
        // Deleting the only shown row on the first page fetches page 0 again.
        Assert.Equal(0L, LastSent("getmynotificationsx", "page"));

        OpenNotifications(GameRun.Data(("events/getmynotificationsx.json", MyTeamReply(10, 0, ""))));
        // A total of zero still shows one page, as 1/1.
        Assert.Contains("MyTeamNotificationsBehaviour/pageText: 1/1", GameRun.Screen);
        GameRun.NoErrors();
    }

    [Fact]
    public void FailedRequestsShowTheErrorAndLeaveTheListAsItWas()
    {
        // Both the read and the delete-all replies fail. The row stays unread and listed, and no
        // fetch happens again.
        OpenNotifications(GameRun.Data(("events/readmynotification.json", Error), ("events/deleteallmynotifications.json", Error)));
        GameRun.Call("MyTeamNotificationItemBehaviour.ShowNotificationPopup");
        GameRun.Call("MyTeamNotificationsBehaviour.DeleteAll");
        Assert.True(WarningPopupBehaviour.Instance.gameObject.activeSelf);
        Assert.Contains("myTeamNotReadLabelOn: 1", GameRun.Screen);
        Assert.Contains("MyTeamNotificationItem", GameRun.Screen);
        Assert.Single(GameRun.Sent("getmynotificationsx"));
    }
}
