using System;

/// <summary>
/// A notification of the my team tab.
/// </summary>
public class MyTeamNotification : BaseNotification
{
    public MyTeamNotification(string id, string title, string message, DateTime date, bool read, Action_t actionType)
        : base(id, title, message, date, read, actionType)
    {
    }
}
