using System;

/// <summary>
/// A notification of the general tab.
/// </summary>
public class Notification : BaseNotification
{
    public Notification(string id, string title, string message, DateTime date, bool read, Action_t actionType)
        : base(id, title, message, date, read, actionType)
    {
    }
}
