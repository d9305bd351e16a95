/*
 * Builds one row of the friends notification list from a prefab and maps the notification's action
 * type to the row buttons, the popup labels and what accepting or rejecting does. InstantiateNew
 * creates and parents the prefab and then calls Init. Init copies the notification's fields, draws
 * the sender's crest and keeps the owning list, so that later server callbacks can tell the list
 * to reload. Opening the popup also marks the item read on the server. Answering a friend request
 * sends the reply and, on success, asks the list to refetch, while go-to actions switch scenes
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendsNotificationItemBehaviour : BaseNotificationItemBehaviour
{
    [SerializeField]
    GameObject cancelButtonLayout;

    [SerializeField]
    UILocalize cancelText;

    [SerializeField]
    CrestVisualBehaviour visualCrest;
	
    /// <summary>
    /// Localization keys, used as button labels, popup labels and message keys.
    /// </summary>
    const string SEND_GIFT = "send_gift";
    const string ACCEPT_GIFT = "accept_gift";
    const string SEE = "see";
    const string ACCEPT = "accept";
    const string REJECT = "reject";
    const string GO = "go";
    const string ADD_FRIEND_SUCCESS = "add_friend_success";
    const string SEND_GIFT_SUCCESS = "send_gift_success";
				
    #region Instantiator
    public static FriendsNotificationItemBehaviour InstantiateNew(FriendNotification notification, bool even, Transform parent,
                                                                  FriendsNotificationsBehaviour friendsNotifications)
    {
		FriendsNotificationItemBehaviour newNotification = null;
		// If the created object is not a GameObject, or has no component of this type, the method
		// returns null and the caller skips the row.
		GameObject prefab = Instantiate(Resources.Load("FriendNotificationItem")) as GameObject;

		if (prefab != null) {
			prefab.transform.SetParent(parent);
			// SetParent keeps the world position by default, so resetting local position and scale
			// puts the row at the parent's origin at unit scale.
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localScale = Vector3.one;

			newNotification = prefab.GetComponent<FriendsNotificationItemBehaviour>();
			if (newNotification != null) {
				newNotification.Init(notification, even, friendsNotifications);
			}
		}

		return newNotification;
    }
    #endregion
    #region Init
    public void Init(FriendNotification notification, bool even, FriendsNotificationsBehaviour friendsNotifications)
    {
        // Stored first because SetRead, Delete and the action methods read Id and ActionType from
        // it.
        Notification = notification;

        Read = notification.Read;
        Date = notification.Date;
        Title = notification.Title;
        Message = notification.Message;
        Even = even;
        // Assigning this runs the setter below, which toggles the buttons and sets their labels.
        ActionType = notification.ActionType;
        visualCrest.DrawCrest(notification.Crest);
        // Kept so that the friend request callbacks can ask the list to reload.
        mNotificationsBehaviour = friendsNotifications;
		
    }
    #endregion
    #region Interface
    public void SetRead()
    {
        // An item that is already read sends no request; SetReadNotificationDone is inherited.
        if (!Read)
        {
            BackendRequests.SetReadFriendNotification(Notification.Id, SetReadNotificationDone);
        }
    }

    public void Delete()
    {
        BackendRequests.DeleteFriendNotification(Notification.Id, DeleteNotificationDone);
    }

    public void ShowNotificationPopup()
    {
        // The popup labels match the row buttons: only friend requests get a second, reject button
        // wired to DoCancel, and any type not listed falls to an accept label.
        switch (Notification.ActionType)
        {
            case BaseNotification.Action_t.GO_TO_LEGENDS:
            case BaseNotification.Action_t.GO_TO_RANKING:
            case BaseNotification.Action_t.GO_TO_FINANCES:
            case BaseNotification.Action_t.GO_TO_FRIENDS:
            {
                NotificationPopupBehaviour.Instance.Show(Notification, DoAccept, GO, null, string.Empty);
                break;
            }
            case BaseNotification.Action_t.SEE:
            {
                NotificationPopupBehaviour.Instance.Show(Notification, DoAccept, SEE, null, string.Empty);
                break;
            }
            case BaseNotification.Action_t.REQUEST_FRIEND:
            {
                NotificationPopupBehaviour.Instance.Show(Notification, DoAccept, ACCEPT, DoCancel, REJECT);
                break;
            }
            default:
            {
                NotificationPopupBehaviour.Instance.Show(Notification, DoAccept, ACCEPT, null, string.Empty);
                break;
            }
        }

        // The notification is marked read as soon as the popup opens, whichever button is pressed
        // afterwards.
        SetRead();
    }

    public void DoAccept()
    {
        // SEE and unlisted types have no case, so their accept does nothing in this method.
        switch (Notification.ActionType)
        {
            case BaseNotification.Action_t.REQUEST_FRIEND:
            {
                AcceptFriend();
                break;
            }
            case BaseNotification.Action_t.GO_TO_FINANCES:
            {
                GoToFinances();
                break;
            }
            case BaseNotification.Action_t.GO_TO_LEGENDS:
            {
                GoToLegends();
                break;
            }
            case BaseNotification.Action_t.GO_TO_RANKING:
            {
                GoToRanking();
                break;
            }
            case BaseNotification.Action_t.GO_TO_FRIENDS:
            {
                GoToFriends();
                break;
            }
        }
    }

    public void DoCancel()
    {
        // Only friend requests have a cancel action; for every other type this call does nothing.
        switch (Notification.ActionType)
        {
            case BaseNotification.Action_t.REQUEST_FRIEND:
            {
                RejectFriend();
                break;
            }
        }
    }
    #endregion
    #region Properties
    BaseNotification.Action_t ActionType
    {
        set
        {
            // The default case hides both buttons, so a type without a mapping shows no action on
            // the row.
            switch (value)
            {
                case BaseNotification.Action_t.SEE:
                {
                    acceptButtonLayout.gameObject.SetActive(true);
                    cancelButtonLayout.gameObject.SetActive(false);

                    acceptText.Key = SEE;
                    break;
                }
                case BaseNotification.Action_t.REQUEST_FRIEND:
                {
                    acceptButtonLayout.gameObject.SetActive(true);
                    cancelButtonLayout.gameObject.SetActive(true);

                    acceptText.Key = ACCEPT;
                    cancelText.Key = REJECT;
                    break;
                }
                case BaseNotification.Action_t.GO_TO_LEGENDS:
                case BaseNotification.Action_t.GO_TO_RANKING:
                case BaseNotification.Action_t.GO_TO_FINANCES:
                case BaseNotification.Action_t.GO_TO_FRIENDS:
                {
                    acceptButtonLayout.gameObject.SetActive(true);
                    cancelButtonLayout.gameObject.SetActive(false);

                    acceptText.Key = GO;
                    break;
                }
                default:
                {
                    acceptButtonLayout.gameObject.SetActive(false);
                    cancelButtonLayout.gameObject.SetActive(false);
                    break;
                }
            }
        }
    }
    #endregion
    #region ActionButtons
    void AcceptFriend()
    {
        // Passing true accepts the request; the result arrives in OnAcceptFriendDone.
        BackendRequests.RespondFriend(Notification.Id, true, OnAcceptFriendDone);
    }

    void RejectFriend()
    {
        BackendRequests.RespondFriend(Notification.Id, false, OnRejectFriendDone);
    }

    void GoToFinances()
    {
        ScenesManagerBehaviour.Instance.GoToFinancesScene();
    }

    void GoToRanking()
    {
        ScenesManagerBehaviour.Instance.GoToRankingScene();
    }

    void GoToLegends()
    {
        ScenesManagerBehaviour.Instance.GoToStoryScene();
    }

    void GoToFriends()
    {
        ScenesManagerBehaviour.Instance.GoToFriendsScene();
    }

    void OnAcceptFriendDone(bool success, object data)
    {
        // dict is used on both paths: it supplies the achievement points on success and the error
        // payload on failure.
        var dict = data as Dictionary<string, object>;
        if (success)
        {
            WarningPopupBehaviour.Instance.ShowSuccess(Localization.Instance.Get(ADD_FRIEND_SUCCESS));
            // The response carries the updated achievement total, which replaces the account's
            // value; if the key is missing, this throws.
            Account.Instance.Achievements = System.Convert.ToInt32(dict["achievementPoints"]);
            RewardsNotificationManager.Instance.RewardsConsecutionCheck(data);

            // The row may be destroyed while the request is pending, and Unity's overloaded
            // comparison treats a destroyed object as null, so the reload is skipped in that case.
            if (this != null)
            {
                // Makes the list refetch its current page from the server.
                mNotificationsBehaviour.NotificationDeleted();
            }
        }
        else
            ErrorHandler.Instance.ServerError(0, dict);
    }

    void OnRejectFriendDone(bool success, object data)
    {
        if (success)
        {
            // As with accepting, the reload is skipped if this row was destroyed before the reply
            // came back.
            if (this != null)
            {
                mNotificationsBehaviour.NotificationDeleted();
            }
        }
        else
        {
            var dict = data as Dictionary<string, object>;
            ErrorHandler.Instance.ServerError(0, dict);
        }
    }
    #endregion
}
