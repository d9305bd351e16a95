using System.Collections.Generic;

/// <summary>
/// A group of the achievements master with its achievements in master order.
/// </summary>
public class AchievementGroup
{
	public string Name { get; private set; }
	public string Icon { get; private set; }
	public List<Achievement> Achievements { get; private set; }

	public AchievementGroup(Dictionary<string, object> info, int index)
	{
		Name = (string)info["name"];
		Icon = (string)info["icon"];
		Achievements = ((List<object>)info["achievements"]).ConvertAll(a => new Achievement((Dictionary<string, object>)a, index));
	}
}
