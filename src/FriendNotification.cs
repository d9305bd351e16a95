using System;

/// <summary>
/// A notification of the friends tab; it also carries the sender's crest.
/// </summary>
public class FriendNotification : BaseNotification
{
    public Crest Crest { get; private set; }

    public FriendNotification(string id, string title, string message, DateTime date, bool read, Crest crest,
                              string environment, Action_t actionType)
        : base(id, title, message, date, read, actionType)
    {
        Crest = crest;
    }
}
