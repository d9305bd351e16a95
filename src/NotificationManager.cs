/// <summary>
/// The ids of the game's local push notifications; a reminder scheduled again with the same id
/// replaces the earlier one.
/// </summary>
public class NotificationManager {
	public enum NotificationID {
		// SupercupCompBehaviour schedules the same reminder with the plain number 2.
		Supercup = 2
	};
}
