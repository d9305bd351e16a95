using System;
using System.Collections.Generic;

/// <summary>
/// One achievement of the achievements master. Rewards always hold credits, energy drinks and
/// tickets in that order, zeros included, as the reward slots read them by position.
/// </summary>
public class Achievement
{
	public string Id { get; private set; }
	public string Name { get; private set; }
	public string Description { get; private set; }
	public string Icon { get; private set; }
	public string GpgId { get; private set; }
	public int Points { get; private set; }
	public int Total { get; private set; }
	public Enums.ACHIEVEMENT_TYPE Type { get; private set; }
	/// <summary>Index of its group in the cache's group list.</summary>
	public int Group { get; private set; }
	public List<Reward> Rewards { get; private set; }

	public Achievement(Dictionary<string, object> info, int group)
	{
		Id = (string)info["idAchievement"];
		Name = (string)info["name"];
		Description = (string)info["description"];
		Icon = (string)info["icon"];
		GpgId = (string)info["gpgId"];
		Points = Convert.ToInt32(info["points"]);
		Total = Convert.ToInt32(info["total"]);
		Type = (Enums.ACHIEVEMENT_TYPE)Convert.ToInt32(info["type"]);
		Group = group;
		Dictionary<string, object> reward = (Dictionary<string, object>)info["reward"];
		Rewards = new List<Reward> {
			new Reward(Convert.ToInt32(reward["credits"]), Reward.reward_t.CREDITS),
			new Reward(Convert.ToInt32(reward["energyDrinks"]), Reward.reward_t.ENERGY_DRINKS),
			new Reward(Convert.ToInt32(reward["tickets"]), Reward.reward_t.TICKETS)
		};
	}
}
