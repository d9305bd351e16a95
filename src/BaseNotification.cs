using System;

/// <summary>
/// What every inbox notification holds; ActionType is the server's numeric type and decides the
/// row's buttons and where its action leads.
/// </summary>
public abstract class BaseNotification
{
    public enum Action_t
    {
        INFO,
        SEE,
        REQUEST_FRIEND,
        GO_TO_FINANCES,
        GO_TO_LINEUP,
        GO_TO_TRAINING,
        GO_TO_RANKING,
        GO_TO_LEGENDS,
        GO_TO_FRIENDS,
        GO_TO_SHOP,
        GO_TO_TROPHIES,
        GO_TO_ACHIEVEMENTS
    }

    public string Id { get; private set; }
    public string Title { get; private set; }
    public string Message { get; private set; }
    public DateTime Date { get; private set; }
    public bool Read { get; private set; }
    public Action_t ActionType { get; private set; }

    protected BaseNotification(string id, string title, string message, DateTime date, bool read, Action_t actionType)
    {
        Id = id;
        Title = title;
        Message = message;
        Date = date;
        Read = read;
        ActionType = actionType;
    }
}
