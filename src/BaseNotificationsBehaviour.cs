using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for one tab of the inbox: it holds the rows of the page shown, the paging and the unread
/// count, which it shows on the tab's badge in the top bar. Subclasses fetch their own kind of
/// notifications and build the rows.
/// </summary>
public abstract class BaseNotificationsBehaviour : MonoBehaviour
{
    [SerializeField] protected RectTransform gridRectTrans;
    [SerializeField] private Text pageText;
    [SerializeField] private GameObject previousPageButton;
    [SerializeField] private GameObject nextPageButton;
    [SerializeField] private NotificationsTopBarBehaviour topBar;

    protected List<BaseNotificationItemBehaviour> mNotificationsList = new List<BaseNotificationItemBehaviour>();
    protected int mPage = 0;

    private int mTotalPages = 1;
    private int mNumUnread = 0;

    #region Properties
    /// <summary>
    /// Zero-based; it stays within the pages known, so stepping back from the first page stays on it.
    /// </summary>
    public int Page
    {
        get { return mPage; }
        protected set
        {
            mPage = Mathf.Clamp(value, 0, mTotalPages - 1);
            ShowPaging();
        }
    }

    public int TotalPages
    {
        get { return mTotalPages; }
        protected set
        {
            mTotalPages = Mathf.Max(value, 1);
            ShowPaging();
        }
    }

    public int NumUnread
    {
        get { return mNumUnread; }
        protected set
        {
            mNumUnread = value;
            if (this is MyTeamNotificationsBehaviour)
            {
                topBar.MyTeamNotRead = value;
            }
            else if (this is GenericNotificationsBehaviour)
            {
                topBar.GeneralNotRead = value;
            }
            else
            {
                topBar.FriendsNotRead = value;
            }
        }
    }
    #endregion

    #region Interface
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A row read on its own counts down the unread badge.
    /// </summary>
    public void NotificationRead()
    {
        NumUnread--;
    }

    public abstract void NotificationDeleted();
    public abstract void ShowPreviousPage();
    public abstract void ShowNextPage();
    #endregion

    #region Notifications
    protected abstract void GetNotificationsDone(bool success, object data);
    protected abstract void AddNotifications(List<object> notifications);

    /// <summary>
    /// The rows of the page shown are replaced by the ones of the reply.
    /// </summary>
    protected void ResetNotifications(List<object> notifications)
    {
        Clear();
        AddNotifications(notifications);
    }

    protected void Clear()
    {
        foreach (BaseNotificationItemBehaviour item in mNotificationsList)
        {
            Destroy(item.gameObject);
        }
        mNotificationsList.Clear();
    }

    void ShowPaging()
    {
        pageText.text = (mPage + 1) + "/" + mTotalPages;
        previousPageButton.SetActive(mPage > 0);
        nextPageButton.SetActive(mPage < mTotalPages - 1);
    }
    #endregion
}
