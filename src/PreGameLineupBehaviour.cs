/*
 * Shows a pre-game lineup using a fixed set of child slots: it hides every slot, then each lineup
 * player shows the slot indexed by its situation, with a sprite chosen by rarity. Only the
 * overload for full players passes sanction and injury; story players pass false for both.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreGameLineupBehaviour : MonoBehaviour
{

  [SerializeField] private Sprite[] lineupRarities;
  private PreGameLineupPlayerBehaviour[] players;

  public void Init(bool isUser, List<Player> lineUp)
  {
    // Slots are found once and cached, and child order decides which slot each situation index
    // reaches.
    if (players == null)
      players = GetComponentsInChildren<PreGameLineupPlayerBehaviour>();
    for (int i = 0; i < players.Length; i++)
    {
      players[i].Hide();
    }
    for (int i = 0; i < lineUp.Count; i++)
    {
      var player = lineUp[i];
      var situation = player.Condition.Situation;
      var rarity = (int)player.Card.Rarity;
      // The rarity's integer value indexes the sprites, so rarity 2 picks the third sprite.
      var rarityImage = lineupRarities[rarity];
      // A player counts as sanctioned or injured when the matching count is above zero, for
      // example NumSanctioned 1.
      players[situation].Show(rarityImage, player.Condition.NumSanctioned > 0, player.Condition.Injured > 0, isUser);
    }
  }

  public void Init(bool isUser, List<StoryPlayer> lineUp)
  {
    if (players == null)
      players = GetComponentsInChildren<PreGameLineupPlayerBehaviour>();
    for (int i = 0; i < players.Length; i++)
    {
      players[i].Hide();
    }
    for (int i = 0; i < lineUp.Count; i++)
    {
      var player = lineUp[i];
      var situation = player.Situation;
      var rarity = (int)player.Rarity;
      var rarityImage = lineupRarities[rarity];
      players[situation].Show(rarityImage, false, false, isUser);
    }
  }
}
