// Stand-in for the local notifications plugin (UTNotifications): nothing is shown; it keeps what is scheduled, by id,
// a later schedule with the same id replacing the earlier one.
using System.Collections.Generic;

namespace UTNotifications
{
    public sealed class ScheduledNotification
    {
        public int Id;
        public int TriggerInSeconds;
        public string Title;
    }

    public class Manager
    {
        private static readonly Manager sInstance = new Manager();

        public static Manager Instance { get { return sInstance; } }

        /// <summary>What is scheduled, oldest first.</summary>
        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            Scheduled.Add(new ScheduledNotification { Id = id, TriggerInSeconds = triggerInSeconds, Title = title });
        }
    }
}
