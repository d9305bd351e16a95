using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A reward the server holds for the player until it is consumed. reward_situation_t is the
/// "type" of a reward entry.
/// </summary>
public abstract class RewardsNotificationBase {
	public enum reward_situation_t {
		ACHIEVEMENT		= 0,
		RANKING			= 1,
		FRIEND_PRIZE	= 2,
		SPECIAL_EVENT	= 3,
		SUPERCUP		= 4
	}

	public string _Id { get; private set; }
	public string Title { get; private set; }
	public string Subtitle { get; private set; }
	public string Message { get; private set; }
	public Sprite Icon { get; private set; }
	public List<Reward> Rewards { get; private set; }

	protected RewardsNotificationBase(string _id, string title, string subtitle, string message,
	                                  Sprite icon, List<Reward> rewardsList) {
		_Id = _id;
		Title = title;
		Subtitle = subtitle;
		Message = message;
		Icon = icon;
		Rewards = rewardsList;
	}
}
