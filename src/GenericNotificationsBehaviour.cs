/*
 * Loads generic notifications one page at a time from the backend and rebuilds the list rows from
 * each response. Awake requests the first page and hides the panel. Page changes and deletions
 * request the page again, and GetNotificationsDone parses the reply, resets the rows and updates
 * the page count and unread total. AddNotifications turns each JSON entry into a Notification with
 * localized subject and body text and creates a row for it. ReadAll marks items read locally only
 * after the server call succeeds.
 */
using System.Collections.Generic;
using System;

public class GenericNotificationsBehaviour : BaseNotificationsBehaviour
{
    void Awake()
    {
        GetGenericNotifications();
        Hide();
    }

    #region Interface
    public void ReadAll()
    {
        // Does nothing while the panel is inactive.
        if (gameObject.activeSelf)
        {
            BackendRequests.SetReadAllGenericNotifications((bool success, object data) => {
                if (success)
                {
                    // Only the rows of the current page are updated locally.
                    foreach (GenericNotificationItemBehaviour item in mNotificationsList)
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

    override public void NotificationDeleted()
    {
        // Fewer than 2 rows means the deleted one was the last on its page, so the page steps back
        // before refetching; for example, page 2 with one item reloads page 1.
        if (mNotificationsList.Count < 2)
        {
            Page--;
        }
        GetGenericNotifications();
    }
    #endregion
    #region Paginator
    override public void ShowPreviousPage()
    {
        Page--;
        GetGenericNotifications();
    }

    override public void ShowNextPage()
    {
        Page++;
        GetGenericNotifications();
    }

    override protected void GetNotificationsDone(bool success, object data)
    {
        // Skips all handling if the panel was destroyed while the request was pending, since Unity
        // treats a destroyed object as null.
        if (this != null)
        {
            if (success)
            {
                var dict = data as Dictionary<string, object>;
                var notifications = dict["notifications"] as List<object>;

                ResetNotifications(notifications);

                int itemsPerPage = Convert.ToInt32(dict["itemsPerPage"]);
                int numNotifications = Convert.ToInt32(dict["numNotifications"]);

                // Ceiling division: 21 notifications at 10 per page gives (20 / 10) + 1 = 3 pages,
                // and zero or fewer still gives one page.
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
            // The id sits in a nested object under "$oid"; the casts throw if that shape is
            // absent.
            var id = (string)idNotification["$oid"];

            var titleParams = new List<string>();
            // subjectParams and subjectText build the title, and bodyParams and bodyText build the
            // message; each parameter is itself a localization key.
            var jsonTitleParams = auxNotification["subjectParams"] as List<object>;
            if (jsonTitleParams != null)
            {
                titleParams = jsonTitleParams.ConvertAll<string>(p => { return Localization.Instance.Get(p as string); });
            }

            var title = Localization.Instance.Get(auxNotification["subjectText"].ToString(), titleParams.ToArray());
            var messageParams = new List<string>();

            var jsonMessageParams = auxNotification["bodyParams"] as List<object>;
            if (jsonMessageParams != null)
            {
                messageParams = jsonMessageParams.ConvertAll<string>(p => { return Localization.Instance.Get(p as string); });
            }

            var message = Localization.Instance.Get(auxNotification["bodyText"].ToString(), messageParams.ToArray());
            var date = Convert.ToDouble(auxNotification["date"]);
            var notificationDate = DateUtil.DateFromMiliseconds(date);

            // A missing or non-bool "read" throws here, which stops the rest of the page from
            // being built.
            var read = (bool)auxNotification["read"];

            // The numeric type is cast straight to Action_t, which decides the row's button and
            // popup.
            var actionType = (BaseNotification.Action_t)Convert.ToInt32(auxNotification["type"]);
            
            var notification = new Notification(id, title, message, notificationDate, read, actionType);

            AddNotification(notification, even);
        }
    }

    void GetGenericNotifications()
    {
        BackendRequests.GetGenericNotifications(mPage, GetNotificationsDone);
    }
    #endregion
    #region Notifications
    void AddNotification(Notification notificaion, bool even)
    {
        GenericNotificationItemBehaviour newNotification = GenericNotificationItemBehaviour.InstantiateNew(notificaion, even, gridRectTrans, this);
        // A row that fails to instantiate is left out of the list.
        if (newNotification != null)
            mNotificationsList.Add(newNotification);
    }
    #endregion
}
