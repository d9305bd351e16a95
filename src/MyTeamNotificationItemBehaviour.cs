/*
 * Builds one row of the team notification list and maps its action type to the row button, the
 * popup and a scene change. InstantiateNew creates the prefab under the given parent and calls
 * Init, which copies the notification's fields and keeps the owning list. Opening the popup marks
 * the item read on the server, Delete asks the server to remove it, and DoAccept switches to the
 * finances, lineup or training scene.
 */
using UnityEngine;

public class MyTeamNotificationItemBehaviour : BaseNotificationItemBehaviour
{
	const string GO = "go";
	const string ACCEPT = "accept";
				
    #region Instantiator
    public static MyTeamNotificationItemBehaviour InstantiateNew(MyTeamNotification notification, bool even, Transform parent,
                                                                 MyTeamNotificationsBehaviour myTeamNotifications)
    {
		MyTeamNotificationItemBehaviour newNotification = null;
		// If the created object is not a GameObject, or has no component of this type, the method
		// returns null.
		GameObject prefab = Instantiate(Resources.Load("MyTeamNotificationItem")) as GameObject;

		if (prefab != null) {
			prefab.transform.SetParent(parent);
			prefab.transform.localPosition = Vector3.zero;
			// Resets local placement after SetParent so that the row sits at the parent's origin
			// at unit scale.
			prefab.transform.localScale = Vector3.one;

			newNotification = prefab.GetComponent<MyTeamNotificationItemBehaviour>();
			if (newNotification != null) {
				newNotification.Init(notification, even, myTeamNotifications);
			}
		}

		return newNotification;
    }
    #endregion
    #region Init
    public void Init(MyTeamNotification notification, bool even, MyTeamNotificationsBehaviour myTeamNotifications)
    {
        Notification = notification;
        Read = notification.Read;
        Date = notification.Date;
        Title = notification.Title;
        Message = notification.Message;
        Even = even;
        // Runs the setter below, which shows or hides the button.
        ActionType = notification.ActionType;
        mNotificationsBehaviour = myTeamNotifications;
    }
    #endregion
    #region Interface
    public void SetRead()
    {
        // An item that is already read sends no request.
        if (!Read)
        {
            BackendRequests.SetReadMyNotification(Notification.Id, SetReadNotificationDone);
        }
    }

    public void Delete()
    {
        // The reply is handled by the inherited DeleteNotificationDone.
        BackendRequests.DeleteMyNotification(Notification.Id, DeleteNotificationDone);
    }

    public void ShowNotificationPopup()
    {
        // INFO gets an accept label and the three go-to types a go label; any other type opens no
        // popup, but SetRead still runs.
        switch (Notification.ActionType)
        {
            case BaseNotification.Action_t.INFO:
            {
                NotificationPopupBehaviour.Instance.Show(Notification, DoAccept, ACCEPT, null, string.Empty);
                break;
            }
            case BaseNotification.Action_t.GO_TO_FINANCES:
            case BaseNotification.Action_t.GO_TO_LINEUP:
            case BaseNotification.Action_t.GO_TO_TRAINING:
            {
                NotificationPopupBehaviour.Instance.Show(Notification, DoAccept, GO, null, string.Empty);
                break;
            }
        }

        SetRead();
    }

    public void DoAccept()
    {
        // INFO has no case, so accepting it changes no scene.
        switch (Notification.ActionType)
        {
            case BaseNotification.Action_t.GO_TO_FINANCES:
            {
                GoToFinances();
                break;
            }
            case BaseNotification.Action_t.GO_TO_LINEUP:
            {
                GoToLineup();
                break;
            }
            case BaseNotification.Action_t.GO_TO_TRAINING:
            {
                GoToTraining();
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
            // Only finance, lineup and training show the button, labelled GO; INFO and all other
            // types hide it.
            switch (value)
            {
                case BaseNotification.Action_t.GO_TO_FINANCES:
                case BaseNotification.Action_t.GO_TO_LINEUP:
                case BaseNotification.Action_t.GO_TO_TRAINING:
                {
                    acceptButtonLayout.SetActive(true);
                    acceptText.Key = GO;
                    break;
                }
                default:
                {
                    acceptButtonLayout.SetActive(false);
                    break;
                }
            }
        }
    }
    #endregion
    #region ActionButtons
    void GoToFinances()
    {
        ScenesManagerBehaviour.Instance.GoToFinancesScene();
    }

    void GoToLineup()
    {
        ScenesManagerBehaviour.Instance.GoToLineUpScene();
    }

    void GoToTraining()
    {
        ScenesManagerBehaviour.Instance.GoToTrainningScene();
    }
    #endregion
}
