/*
 * Holds a ranking reward: base notification data plus ranking type, category change and position,
 * all set once since the setters are private.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardsNotificationRanking : RewardsNotificationBase {
	public int Type { get; private set; }
	/// <summary>
	/// Stays -1 for weekly rankings; only the daily branch reads levels.
	/// </summary>
	public int OldCategory { get; private set; }
	public int NewCategory { get; private set; }
	public int Position { get; private set; }

	public RewardsNotificationRanking(int type, int oldCategory, int newCategory, int position, string _id,
	                                  string title, string subtitle, string message, Sprite icon, List<Reward> rewardsList)
		: base(_id, title, subtitle, message, icon, rewardsList) {
		Type = type;
		OldCategory = oldCategory;
		NewCategory = newCategory;
		Position = position;
	}
}
