/// <summary>
/// The ids of the game's local push notifications (Consts); a reminder scheduled again with the
/// same id replaces the earlier one.
/// </summary>
public class NotificationManager {
	public enum NotificationID {
		Supercup = Consts.SUPERCUP_NEXT_LOCAL_PUSH_ID
	};
}
