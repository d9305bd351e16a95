/*
 * Special-event reward notification adding a Url, taken from the event's "url" field; all other
 * data passes to the base constructor.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardsNotificationSpecialEvent : RewardsNotificationBase {
	public string Url { get; private set; }

	public RewardsNotificationSpecialEvent(string url, string _id, string title, string subtitle, string message,
	                                       Sprite icon, List<Reward> rewardsList)
		: base(_id, title, subtitle, message, icon, rewardsList) {
		Url = url;
	}
}
