/// <summary>
/// A system news shown at the start; a critical one closes the game once accepted.
/// </summary>
public class NewsNotification
{
    public string Title { get; private set; }
    public string Message { get; private set; }
    public bool Critical { get; private set; }

    public NewsNotification(string title, string message, bool critical)
    {
        Title = title;
        Message = message;
        Critical = critical;
    }
}
