/*
 * Fetches system news from the backend and shows the notifications one at a time in a popup, each
 * dismissed through OnAccept. CheckNews parses the response into a list and stores the caller's
 * onFinish callback. That callback runs once the list is empty, at once if there are no
 * notifications, or after an error. The current notification is always the first element, so
 * accepting it removes it and shows the next one. A critical notification quits the application
 * instead of advancing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class NewsPopupBehaviour : MonoBehaviour
{    
    [SerializeField] private Text newsTitle;
    [SerializeField] private Text newsMessage;
    private bool areNewsAvailable;
    private NewsNotification currentNotification;
    private List<NewsNotification> notifications;
    private Action onFinish;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public bool AreNewsAvailable
    {  
        get
        {
            return areNewsAvailable;
        }    
    }
       
    /// <summary>
    /// The lambda runs when the backend replies. Each notification entry must hold a string
    /// subjectText, a string bodyText and a bool exit, or the casts throw.
    /// </summary>
    public void CheckNews(Action onFinish)
    {        
        BackendRequests.GetSystemNews((bool ok, object result) => 
        {
            // The response is cast before ok is checked, so the error branch can pass it to
            // ServerError.
            var res = (Dictionary<string, object>)result;

            if (ok)
            {
                LoadingPopupBehaviour.Instance.Hide(false);

                var nots = (List<object>)res["notifications"];
                // Each successful check replaces any earlier list with a new one.
                notifications = new List<NewsNotification>();
                for (int i = 0; i < nots.Count; i++)
                {
                    var not = (Dictionary<string, object>)nots[i];
                    var title = (string)not["subjectText"];
                    var message = (string)not["bodyText"];
                    var exit = (bool)not["exit"];
                    var notification = new NewsNotification(title, message, exit);
                    notifications.Add(notification);
                }

                if (notifications.Count > 0)
                {
                    // onFinish is stored only when something will be shown; the other branches
                    // call it directly.
                    this.onFinish = onFinish;
                    currentNotification = notifications[0];
                    ShowNotification();
                }
                else if (onFinish != null)
                    onFinish();
            } 
            else
            {
                ErrorHandler.Instance.ServerError(0, res, null, ErrorHandler.auth_type.none);
                if (onFinish != null)
                    onFinish();
            }
        });
    }    
    
    public void OnAccept()
    {
        // A critical notification ends the application, and onFinish is never called on this path.
        if (currentNotification.Critical)
        {
            notifications.Remove(currentNotification);
            currentNotification = null;
            
            Application.Quit();
        } 
        else
        {
            // Because the current notification is always element zero, removing it moves through
            // the notifications in the order they were received.
            notifications.Remove(currentNotification);
            if (notifications.Count > 0)
            {
                currentNotification = notifications[0];
                ShowNotification();
            }
            else
            {
                currentNotification = null;
                gameObject.SetActive(false);
                if (onFinish != null)
                    onFinish();
            }
        }
    }

    /// <summary>
    /// Requires currentNotification to be set; it activates the popup and copies the title and
    /// message into the UI text fields.
    /// </summary>
    private void ShowNotification()
    {
        gameObject.SetActive(true);
        newsTitle.text = currentNotification.Title;
        newsMessage.text = currentNotification.Message;
    }
}
