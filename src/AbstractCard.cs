/*
 * Base data for every card kind: an Id, Name and Sprite, which only subclasses may set.
 */
using UnityEngine;

public abstract class AbstractCard {

    public enum Rarity_t { BRONZE, SILVER, GOLD, NONE };
    public enum Type_t { PLAYER, STADIUM, EQUIPMENT }
    public enum Position_t { GKP, DEF, MDF, STR, ALL }

    protected AbstractCard() {
    }

    public string Id { get; protected set; }
    public string Name { get; protected set; }
    public string Sprite { get; protected set; }
}
