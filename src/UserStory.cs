using System;
using System.Collections.Generic;

/// <summary>
/// A bot team of the story, from the story teams master: crest, name and quality as any team,
/// with its tactic, its line-up and the values of its statistics bars.
/// </summary>
public class UserStory : UserBase
{
	public string Id { get; private set; }
	public List<StoryPlayer> LineUp { get; private set; }
	public List<float> StatisticsInfo { get; private set; }

	public UserStory(string id, Dictionary<string, object> info) : base(info)
	{
		Id = id;
		Tactic = Convert.ToInt32(info["tactic"]);
		LineUp = ((List<object>)info["lineup"]).ConvertAll(p => new StoryPlayer((Dictionary<string, object>)p));
		StatisticsInfo = ((List<object>)info["statistics"]).ConvertAll(v => Convert.ToSingle(v));
	}
}
