/*
 * Builds an equipment card from a string-keyed dictionary; a missing key throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentCard : AbstractCard {

    public EquipmentCard(Dictionary<string, object> cardInfo) {
        Id = (string)cardInfo["idCard"];
        Name = (string)cardInfo["name"];
        Sprite = (string)cardInfo["Sprite"];
        // Convert.ToInt32 accepts boxed numbers of other types, such as long or double, and
        // position and rarity are cast to their enums without a range check.
        AttackValue = Convert.ToInt32(cardInfo["attack"]);
        DefenseValue = Convert.ToInt32(cardInfo["defense"]);
        Position = (Position_t)Convert.ToInt32(cardInfo["position"]);
        Rarity = (Rarity_t)Convert.ToInt32(cardInfo["rarity"]);
        // Unlike the other fields, a non-string description yields null instead of throwing.
        Description = cardInfo["description"] as string;
    }

    public Rarity_t Rarity { get; private set; }

    public Position_t Position { get; private set; }

    public int AttackValue { get; private set; }

    public int DefenseValue { get; private set; }

    public string Description { get; private set; }
}
