/*
 * Reads the requirement and rewards for one user level from a dictionary: points, tickets, energy
 * drinks, envelope count, increments and a stadium number. It then looks up the level's unlock
 * reward in the cache on CacheBehaviour.Instance. When that reward is exactly
 * LevelUnlockRewardTypeItem, it also reads four count entries and keeps the first positive one.
 */
using System.Collections.Generic;
using System;

public class LevelUp {
    /// <summary>
    /// Stays null when the cache has no unlock reward for this level.
    /// </summary>
    public LevelUnlockReward.LevelUnlockRewardTypeBase Reward;

	public int Level { get; private set; }
	public int Points { get; private set; }
	public int Tickets { get; private set; }
	public int EnergyDrinks { get; private set; }
	public int Envelopes { get; private set; }
	public int TrainingPointsIncrement { get; private set; }
	public int QualityIncrement { get; private set; }
	public int StadiumNum { get; private set; }
	public int Assistants { get; private set; }

	public LevelUp(Dictionary<string, object> data) {
		Level = Convert.ToInt32(data["level"]);
		Points = Convert.ToInt32(data["points"]);
		Dictionary<string, object> reward = data["reward"] as Dictionary<string, object>;
		Tickets = Convert.ToInt32(reward["tickets"]);
		EnergyDrinks = Convert.ToInt32(reward["energyDrinks"]);
		// Only the envelope's quantity is kept. The reward and envelope entries must both be
		// dictionaries, or the indexing below fails.
		Dictionary<string, object> envelope = reward["envelope"] as Dictionary<string, object>;
		Envelopes = Convert.ToInt32(envelope["quantity"]);
		TrainingPointsIncrement = Convert.ToInt32(data["trainingPointsIncrement"]);
		QualityIncrement = Convert.ToInt32(data["maxQualityIncrement"]);
		string stadiumId = (string)data["stadium"];
		// The stadium id arrives as text and must be numeric, or Int32.Parse throws.
		StadiumNum = Int32.Parse(stadiumId);

		Reward = null;
		// Checking ContainsKey first avoids a KeyNotFoundException for levels without an unlock
		// reward.
		if (CacheBehaviour.Instance.LevelUnlockRewards.ContainsKey(Level))
		{
			Reward = CacheBehaviour.Instance.LevelUnlockRewards[Level];
			// This is an exact type comparison, so a subclass of LevelUnlockRewardTypeItem would
			// not match.
			if (Reward != null && Reward.GetType() == typeof(LevelUnlockReward.LevelUnlockRewardTypeItem))
			{
				int nMedic = Convert.ToInt32(data["medic"]);
				int nLawyer = Convert.ToInt32(data["lawyer"]);
				int nScout = Convert.ToInt32(data["scout"]);
				int nFieldAssistant = Convert.ToInt32(data["fieldAssistant"]);
				// Takes the first positive count in the order medic, lawyer, scout, field
				// assistant. For example, medic 0 and scout 2 gives Assistants 2. If all four are
				// 0 or less, Assistants stays 0, and which kind supplied the count is not kept.
				if (nMedic > 0)
				{
					Assistants = nMedic;
				}
				else if (nLawyer > 0)
				{
					Assistants = nLawyer;
				}
				else if (nScout > 0)
				{
					Assistants = nScout;
				}
				else if (nFieldAssistant > 0)
				{
					Assistants = nFieldAssistant;
				}
			}
		}
	}
}
