/*
 * Parses one quest's raw JSON dictionary into read-only fields and a list of rewards. The
 * constructor reads fixed keys, so a missing key throws KeyNotFoundException, and a value of the
 * wrong type throws on the cast or conversion.
 */
using System.Collections.Generic;

public class QuestInfo 
{
	#region properties
	public string Id { get; private set; }
	public string Title { get; private set; }
	public string Description { get; private set; }
	public string SpriteName { get; private set; }
	public int Progress {get; private set;}
	public int MaxValue {get; private set;}
	public List<Reward> Rewards {get; private set;}
	public bool IsAchieved { get; private set; }
	#endregion

	public QuestInfo(Dictionary<string, object> questInfoRaw)
	{
		Id = (string)questInfoRaw["idQuest"];
		Title = (string)questInfoRaw["title"];
		Description = (string)questInfoRaw["description"];
        SpriteName = (string)questInfoRaw["sprite"];
		// Convert.ToInt32 accepts whatever numeric type the JSON parser produced, such as long or
		// double. The string and bool fields, by contrast, need the exact type.
		Progress = System.Convert.ToInt32(questInfoRaw["progress"]);
		MaxValue = System.Convert.ToInt32(questInfoRaw["value"]);
        IsAchieved = (bool)questInfoRaw["complete"];


		Rewards = new List<Reward>();
		Dictionary<string, object> rewards = (Dictionary<string, object>)questInfoRaw["reward"];
		int credits = System.Convert.ToInt32(rewards["credits"]);
		int energyDrinks = System.Convert.ToInt32(rewards["energyDrinks"]);
		int tickets = System.Convert.ToInt32(rewards["tickets"]);
		int cardCredits = System.Convert.ToInt32(rewards["cardCredits"]);
		Packet packet = null;
		// The envelope counts only when it is a nested dictionary; null or any other value means
		// there is no packet reward.
		bool hasPacket =  rewards["envelope"] != null && 
		                  rewards["envelope"].GetType() == typeof(Dictionary<string, object>);
		if(hasPacket)
		{
			Dictionary<string, object> packetJSONData = 
				(Dictionary<string,object>)rewards["envelope"];
			packet = new Packet(packetJSONData);

			Reward envelopeReward = null;
			
			switch(packet.Type)
			{
			case Packet.Packet_t.BASIC:
				envelopeReward = 
					new Reward(1,Reward.reward_t.ENVELOPE_BASIC);
				break;
			case Packet.Packet_t.ADVANCED:
				envelopeReward = 
					new Reward(1,Reward.reward_t.ENVELOPE_ADVANCED);
				break;
			case Packet.Packet_t.PREMIUM:
				envelopeReward = 
					new Reward(1,Reward.reward_t.ENVELOPE_PREMIUM);
				break;
			case Packet.Packet_t.EQUIPMENTS:
				envelopeReward = 
					new Reward(1,Reward.reward_t.ENVELOPE_EQUIPMENT);
				break;
			}

			// When there is an envelope reward, it always comes first in Rewards, followed by
			// energy drinks, tickets, credits and card credits.
			Rewards.Add(envelopeReward);
		}
		// Amounts of zero or less are left out. For example, credits 0 and tickets 3 give a single
		// TICKETS reward of 3, plus any envelope.
		if(energyDrinks>0)
		{
			Reward reward = new Reward(energyDrinks,Reward.reward_t.ENERGY_DRINKS);
			Rewards.Add(reward);
		}
		if(tickets>0)
		{
			Reward reward = new Reward(tickets,Reward.reward_t.TICKETS);
			Rewards.Add(reward);
		}
		if(credits>0)
		{
			Reward reward = new Reward(credits,Reward.reward_t.CREDITS);
			Rewards.Add(reward);
		}
		if(cardCredits>0)
		{
			Reward reward = new Reward(cardCredits,Reward.reward_t.CARD_CREDITS);
			Rewards.Add(reward);
		}
    }
}
