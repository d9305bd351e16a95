/*
 * Builds one row of the generic notification list and maps its action type to the row's single
 * button, the popup and a scene change. InstantiateNew creates the prefab under the given parent
 * and calls Init, which copies the notification's fields and keeps the owning list.
 * ShowNotificationPopup opens a popup for info and go-to types and marks the item read on the
 * server. DoAccept then switches to the matching scene.
 */
using UnityEngine;

public class GenericNotificationItemBehaviour : BaseNotificationItemBehaviour
{
    const string ACCEPT = "accept";
    const string GO = "go";
				
    #region Instantiator
    public static GenericNotificationItemBehaviour InstantiateNew(Notification notification, bool even, Transform parent,
                                                                  GenericNotificationsBehaviour notifications)
    {
		GenericNotificationItemBehaviour newNotification = null;
		// If the created object is not a GameObject, or has no component of this type, the method
		// returns null.
		GameObject prefab = Instantiate(Resources.Load("GenericNotificationItem")) as GameObject;

		if (prefab != null)
        {
			prefab.transform.SetParent(parent);
			// Undoes the world position that SetParent keeps, placing the row at the parent's
			// origin at unit scale.
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localScale = Vector3.one;

			newNotification = prefab.GetComponent<GenericNotificationItemBehaviour>();
			if (newNotification != null)
            {
				newNotification.Init(notification, even, notifications);
			}
		}

		return newNotification;
    }
    #endregion
    #region Init
    public void Init(Notification notification, bool even, GenericNotificationsBehaviour genericNotifications)
    {
        Notification = notification;
        Read = notification.Read;
        Date = notification.Date;
        Title = notification.Title;
        Message = notification.Message;
        Even = even;

        // Runs the setter below, which shows or hides the button.
        ActionType = notification.ActionType;
        
        mNotificationsBehaviour = genericNotifications;
    }
    #endregion
    #region Interface
    public void SetRead()
    {
        // An item that is already read sends no request.
        if (!Read)
        {
            BackendRequests.SetReadGenericNotification(Notification.Id, SetReadNotificationDone);
        }
    }

    public void ShowNotificationPopup()
    {
        // INFO gets an accept label and the go-to types a go label; any other type opens no popup,
        // but SetRead below still runs.
        switch (Notification.ActionType)
        {
            case BaseNotification.Action_t.INFO:
            {
                NotificationPopupBehaviour.Instance.Show(Notification, DoAccept, ACCEPT, null, string.Empty);
                break;
            }
            case BaseNotification.Action_t.GO_TO_LEGENDS:
            case BaseNotification.Action_t.GO_TO_RANKING:
            case BaseNotification.Action_t.GO_TO_SHOP:
            case BaseNotification.Action_t.GO_TO_TROPHIES:
            case BaseNotification.Action_t.GO_TO_ACHIEVEMENTS:
            {
                NotificationPopupBehaviour.Instance.Show(Notification, DoAccept, GO, null, string.Empty);
                break;
            }
        }

        SetRead();
    }

    public void DoAccept()
    {
        // INFO has no case, so its accept changes no scene; trophies and achievements both lead to
        // the manager scene.
        switch (Notification.ActionType)
        {
            case BaseNotification.Action_t.GO_TO_SHOP:
            {
                GoToShop();
                break;
            }
            case BaseNotification.Action_t.GO_TO_RANKING:
            {
                GoToRanking();
                break;
            }
            case BaseNotification.Action_t.GO_TO_LEGENDS:
            {
                GoToLegends();
                break;
            }
            case BaseNotification.Action_t.GO_TO_TROPHIES:
            case BaseNotification.Action_t.GO_TO_ACHIEVEMENTS:
            {
                GoToManager();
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
            // Only the go-to types show the row button, labelled GO; INFO and every other type
            // hide it and can be acted on only through the popup.
            switch (value)
            {
                case BaseNotification.Action_t.GO_TO_LEGENDS:
                case BaseNotification.Action_t.GO_TO_RANKING:
                case BaseNotification.Action_t.GO_TO_SHOP:
                case BaseNotification.Action_t.GO_TO_TROPHIES:
                case BaseNotification.Action_t.GO_TO_ACHIEVEMENTS:
                {
                    acceptButtonLayout.gameObject.SetActive(true);
                    acceptText.Key = GO;
                    break;
                }
                default:
                {
                    acceptButtonLayout.gameObject.SetActive(false);
                    break;
                }
            }
        }
    }
    #endregion
    #region ActionButtons
    void GoToShop()
    {
        ScenesManagerBehaviour.Instance.GoToShopScene();
    }

    void GoToRanking()
    {
        ScenesManagerBehaviour.Instance.GoToRankingScene();
    }

    void GoToLegends()
    {
        ScenesManagerBehaviour.Instance.GoToStoryScene();
    }

    void GoToManager()
    {
        ScenesManagerBehaviour.Instance.GoToManagerScene();
    }
    #endregion
}
