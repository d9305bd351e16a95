/*
 * Loads friend notifications one page at a time from the backend and rebuilds the list rows from
 * each response. Awake requests the first page and hides the panel. Each page change or deletion
 * requests the page again, and GetNotificationsDone parses the reply, resets the rows and updates
 * the page count and unread total. AddNotifications turns each JSON entry into a
 * FriendNotification with localized text and creates a row for it. ReadAll and DeleteAll act on
 * the server first and change local state only when the call succeeds.
 */
using System.Collections.Generic;
using System;

public class FriendsNotificationsBehaviour : BaseNotificationsBehaviour
{
    void Awake()
    {
        GetFriendsNotifications();
        Hide();
    }

    #region Interface
    public void ReadAll()
    {
        // Does nothing while the panel is inactive.
        if (gameObject.activeSelf)
        {
            BackendRequests.SetReadAllFriendNotifications((bool success, object data) => {
                if (success)
                {
                    // Only the rows built for the current page are marked read locally.
                    foreach (FriendsNotificationItemBehaviour item in mNotificationsList)
                    {
                        item.Read = true;
                    }
                    NumUnread = 0;
                }
                else
                {
                    var dict = data as Dictionary<string, object>;
                    ErrorHandler.Instance.ServerError(0, dict);
                }
            });
        }
    }

    public void DeleteAll()
    {
        if (gameObject.activeSelf)
        {
            BackendRequests.DeleteAllFriendNotifications((bool success, object data) => {
                if (success)
                {
                    // After the server-side delete, the local rows are cleared and the paginator
                    // is reset to page 0 with one page in total.
                    Clear();
                    Page = 0;
                    TotalPages = 1;
                    NumUnread = 0;
                }
                else
                {
                    var dict = data as Dictionary<string, object>;
                    ErrorHandler.Instance.ServerError(0, dict);
                }
            });
        }
    }

    override public void NotificationDeleted()
    {
        // A count below 2 means the deleted row was the last one on its page, so the page steps
        // back before refetching; for example, deleting the only item on page 3 reloads page 2.
        if (mNotificationsList.Count < 2)
        {
            Page--;
        }
        GetFriendsNotifications();
    }
    #endregion
    #region Paginator
    override public void ShowPreviousPage()
    {
        Page--;
        GetFriendsNotifications();
    }

    override public void ShowNextPage()
    {
        Page++;
        GetFriendsNotifications();
    }

    override protected void GetNotificationsDone(bool success, object data)
    {
        // The panel may be destroyed before the reply arrives; Unity's null comparison then skips
        // all handling.
        if (this != null)
        {
            if (success)
            {
                var dict = data as Dictionary<string, object>;
                var notifications = dict["notifications"] as List<object>;

                ResetNotifications(notifications);

                int itemsPerPage = Convert.ToInt32(dict["itemsPerPage"]);
                int numNotifications = Convert.ToInt32(dict["numNotifications"]);

                // Ceiling division: 25 notifications at 10 per page gives (24 / 10) + 1 = 3 pages,
                // 20 gives 2 pages, and zero or fewer still gives one page.
                TotalPages = numNotifications <= 0 ? 1 : ((numNotifications - 1) / itemsPerPage) + 1;
                NumUnread = Convert.ToInt32(dict["unread"]);
            }
            else
            {
                var dict = data as Dictionary<string, object>;
                ErrorHandler.Instance.ServerError(0, dict);
            }
        }
    }
    #endregion
    #region Getters
    override protected void AddNotifications(List<object> notifications)
    {
        for (int i = 0; i < notifications.Count; i++)
        {
            // Rows alternate, so indexes 0, 2 and 4 are even.
            bool even = ((i % 2) == 0);

            var auxNotification = notifications[i] as Dictionary<string, object>;

            var idNotification = (Dictionary<string, object>)auxNotification["_id"];
            // The id is a nested object whose "$oid" field holds the id string; the casts throw if
            // the data has any other shape.
            var id = (string)idNotification["$oid"];

            var titleParams = new List<string>();
            var jsonTitleParams = auxNotification["titleParams"] as List<object>;
            if (jsonTitleParams != null)
            {
                // Each parameter is itself a localization key and is translated before being
                // formatted into the title.
                titleParams = jsonTitleParams.ConvertAll<string>(p => { return Localization.Instance.Get(p as string); });
            }

            var title = Localization.Instance.Get(auxNotification["title"].ToString(), titleParams.ToArray());
            var messageParams = new List<string>();

            var jsonMessageParams = auxNotification["messageParams"] as List<object>;
            if (jsonMessageParams != null)
            {
                messageParams = jsonMessageParams.ConvertAll<string>(p => { return Localization.Instance.Get(p as string); });
            }

            var message = Localization.Instance.Get(auxNotification["message"].ToString(), messageParams.ToArray());
            var date = Convert.ToDouble(auxNotification["date"]);
            var notificationDate = DateUtil.DateFromMiliseconds(date);

            // Direct casts here and below throw on a missing or mistyped field, which stops the
            // rest of the page from being built.
            var read = (bool)auxNotification["read"];

            var auxCrest = (Dictionary<string, object>)auxNotification["crestSender"];
            var crest = new Crest(auxCrest);

            // The numeric type is cast straight to Action_t, which decides the row's buttons and
            // popup.
            var actionType = (BaseNotification.Action_t)Convert.ToInt32(auxNotification["type"]);
            // environment is null when "object" is not a string.
            var environment = auxNotification["object"] as string;

            var notification = new FriendNotification(id, title, message, notificationDate, read, crest, environment, actionType);

            AddNotification(notification, even);
        }
    }

    void GetFriendsNotifications()
    {
        // Requests the current page index; the reply goes to GetNotificationsDone.
        BackendRequests.GetFriendsNotifications(mPage, GetNotificationsDone);
    }
    #endregion
    #region Notifications
    void AddNotification(FriendNotification notificaion, bool even)
    {
        FriendsNotificationItemBehaviour newNotification = FriendsNotificationItemBehaviour.InstantiateNew(notificaion, even, gridRectTrans, this);
        // A row that fails to instantiate is left out of the list.
        if (newNotification != null)
            mNotificationsList.Add(newNotification);
    }
    #endregion
}
