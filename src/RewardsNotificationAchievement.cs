/*
 * A reward notification for an achievement that also carries gpgId; the other values go to the
 * base as given.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardsNotificationAchievement : RewardsNotificationBase {
	public string GpgId { get; private set; }

	public RewardsNotificationAchievement(int achievementId, string gpgId, string _id, string title, string subtitle,
	                                      string message, Sprite icon, List<Reward> rewardsList)
		: base(_id, title, subtitle, message, icon, rewardsList) {
		GpgId = gpgId;
	}
}
