/*
 * Parses one story trophy definition from a server dictionary into a competition type, a
 * localization name, win and consolation reward lists, and an optional lore message. The
 * constructor reads every key directly, so all of them must be present. CreateRewardList turns
 * each reward dictionary into Reward entries in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryTrophyInfo
{
    public List<Reward> WinRewards { get; private set; }
    public List<Reward> LoseRewards { get; private set; }
    public competition_type Type { get; private set; }
    public string Name { get; private set; }
    public bool HasSpecialInfo { get; private set; }
    public string SpecialInfoMessage { get; private set; }

    public StoryTrophyInfo(Dictionary<string, object> info)
    {
        int type = System.Convert.ToInt32(info["competitiontype"]);
        Type = (competition_type)type;
        Dictionary<string, object> rewardsDictionary = (Dictionary<string, object>)info["Reward"];
        Dictionary<string, object> rewardsConsolationDictionary = (Dictionary<string, object>)info["RewardConsolation"];
        Name = (string)info["trophyName"];
        WinRewards = CreateRewardList(rewardsDictionary);
        LoseRewards = CreateRewardList(rewardsConsolationDictionary);
        // A null message means no special info, and the message field is assigned in either case.
        HasSpecialInfo = info["trophyLoreMessage"] != null;
        SpecialInfoMessage = (string)info["trophyLoreMessage"];
    }

    /// <summary>
    /// Adds credits, energy drinks and tickets, then at most one envelope, skipping counts of zero
    /// or below. For example, credits 500, energyDrink 0, tickets 0 and envelope -1 yield a single
    /// credits reward.
    /// </summary>
    private List<Reward> CreateRewardList(Dictionary<string, object> rawList)
    {
        List<Reward> rewardList = new List<Reward>();
        int credits = System.Convert.ToInt32(rawList["credits"]);
        if (credits > 0)
        {
            Reward rewardCredits = new Reward(credits, Reward.reward_t.CREDITS);
            rewardList.Add(rewardCredits);
        }
        int energyDrink = System.Convert.ToInt32(rawList["energyDrink"]);
        if (energyDrink > 0)
        {
            Reward rewardEnergyDrinks = new Reward(energyDrink, Reward.reward_t.ENERGY_DRINKS);
            rewardList.Add(rewardEnergyDrinks);
        }
        int tickets = System.Convert.ToInt32(rawList["tickets"]);
        if (tickets > 0)
        {
            Reward rewardTickets = new Reward(tickets, Reward.reward_t.TICKETS);
            rewardList.Add(rewardTickets);
        }
        int envelope = System.Convert.ToInt32(rawList["envelope"]);
        // The value -1 means no envelope. Any other value adds one envelope whose kind depends
        // only on "type", and unrecognised types count as equipment.
        if (envelope != -1)
        {
            int packetTypeInt = System.Convert.ToInt32(rawList["type"]);
            Packet.Packet_t packetType = (Packet.Packet_t)packetTypeInt;
            Reward rewardPack;
            switch (packetType)
            {
                case Packet.Packet_t.BASIC:
                    rewardPack = new Reward(1, Reward.reward_t.ENVELOPE_BASIC);
                    break;
                case Packet.Packet_t.ADVANCED:
                    rewardPack = new Reward(1, Reward.reward_t.ENVELOPE_ADVANCED);
                    break;
                case Packet.Packet_t.PREMIUM:
                    rewardPack = new Reward(1, Reward.reward_t.ENVELOPE_PREMIUM);
                    break;
                default:
                    rewardPack = new Reward(1, Reward.reward_t.ENVELOPE_EQUIPMENT);
                    break;
            }
            rewardList.Add(rewardPack);
        }
        return rewardList;
    }

    /// <summary>
    /// Member names are turned into strings as lookup keys for trophy images, so renaming a member
    /// changes its key.
    /// </summary>
    public enum competition_type
    {
        three_teams,
        league,
        cup,
        two_match_cup
    }
}
