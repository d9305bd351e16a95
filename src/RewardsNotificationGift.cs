/*
 * A reward notification for a friend gift, holding the values the base holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardsNotificationGift : RewardsNotificationBase {
	public RewardsNotificationGift(int pointsFriends, string _id, string title, string subtitle, string message,
	                               Sprite icon, List<Reward> rewardsList)
		: base(_id, title, subtitle, message, icon, rewardsList) {
	}
}
