/*
 * Holds a deck card's token count, level and team membership, set by the constructor.
 */
using UnityEngine;

public class DeckCardInfo {

    public int Tokens;
    public int Level;
    public bool InTeam;

    public DeckCardInfo(int tokens, int level, bool inTeam) {
        this.Tokens = tokens;
        this.Level = level;
        this.InTeam = inTeam;
    }

}
