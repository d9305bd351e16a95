/*
 * Base class for one row in a notification list. Subclasses fill the date, title and message
 * through the protected setters, and the Even setter stripes the background. The two server
 * callbacks either mark the row read or tell the owning list that it was deleted. Setting Read to
 * true shows the read marker and reports to mNotificationsBehaviour, which subclasses are expected
 * to assign. On failure, both callbacks hand the server's response dictionary to ErrorHandler.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using System.Collections.Generic;

public abstract class BaseNotificationItemBehaviour : MonoBehaviour 
{
  [SerializeField] protected Text date;
  [SerializeField] protected Text title;
  [SerializeField] protected Text message;
  [SerializeField] protected Image background;
  [SerializeField] protected GameObject acceptButtonLayout;
  [SerializeField] protected UILocalize acceptText;

  [SerializeField] protected Image readImage;

  [SerializeField] protected Color colorEven = Color.white;
  [SerializeField] protected Color colorOdd = Color.white;

  /// <summary>
  /// Owning list; while it is null, Read still marks the row, but no one is notified.
  /// </summary>
  protected BaseNotificationsBehaviour mNotificationsBehaviour;

  private bool mRead = false;
  private bool mEven = true;

  public BaseNotification Notification
  {
    get;
    protected set;
  }

  public bool Read
  {
    get
    {
      return mRead;
    }
    // Only a true value has side effects: false just clears the flag and leaves the read marker
    // visible. Each assignment of true notifies the list again, even if the row was already read.
    set
    {
      mRead = value;
      if(mRead)
      {
        MarkAsRead();
        if(mNotificationsBehaviour != null)
        {
          mNotificationsBehaviour.NotificationRead();
        }
      }
    }
  }

  protected DateTime Date
  {
    set
    {
        // Formats the value as day and month in the localization's current culture.
        date.text = DateUtil.DayAndMonthCultureSpecific(value, Localization.Instance.CurrentCulture);
    }
  }

  protected string Title
  {
    set
    {
      title.text = value;
    }
  }

  protected string Message
  {
    set
    {
      message.text = value;
    }
  }

  public bool Even
  {
    set
    {
      mEven = value;
      if (mEven)
      {
        background.color = colorEven;
      }
      else
      {
        background.color = colorOdd;
      }
    }
  }



  /// <summary>
  /// this != null uses Unity's overloaded comparison, so if the row was destroyed before the server
  /// answered, the read update is skipped.
  /// </summary>
  protected void SetReadNotificationDone(bool success, object data)
  {
    if(success)
    {
      if(this != null)
      {
        Read = true;
      }
    }
    else
    {
      // On failure, data must be the response dictionary; the cast throws for any other type.
      Dictionary<string, object> dataDictionary = (Dictionary<string, object>)data;
      ErrorHandler.Instance.ServerError(0, dataDictionary, null, ErrorHandler.auth_type.none);
    }
  }

  protected void DeleteNotificationDone(bool success, object data)
  {
    if(success)
    {
      if(this != null)
      {
        mNotificationsBehaviour.NotificationDeleted();
      }
    }
    else
    {
      Dictionary<string, object> dataDictionary = (Dictionary<string, object>)data;
      ErrorHandler.Instance.ServerError(0, dataDictionary, null, ErrorHandler.auth_type.none);
    }
  }

  private void MarkAsRead()
  {
    readImage.enabled = true;
  }
}
