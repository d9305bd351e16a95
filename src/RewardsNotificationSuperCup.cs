/*
 * Supercup reward notification passing all data to its base; the manager uses the win message only
 * when phase is 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardsNotificationSuperCup : RewardsNotificationBase {
	public string Url { get; private set; }

	public RewardsNotificationSuperCup(string _id, string title, string subtitle, string message,
	                                   Sprite icon, List<Reward> rewardsList)
		: base(_id, title, subtitle, message, icon, rewardsList) {
	}
}
