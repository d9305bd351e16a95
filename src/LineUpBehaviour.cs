using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A team's line-up drawn on a small pitch: one marker per field slot, lit with the rarity of the
/// player who plays there, and marked when that player is sanctioned or injured.
/// </summary>
public class LineUpBehaviour : MonoBehaviour
{
	private PreGameLineupPlayerBehaviour[] mPlayers;

	/// <summary>
	/// Every slot is hidden first, so a shorter line-up leaves no markers from a previous call. A
	/// player's situation is its field slot, so it must be below the number of child slots.
	/// </summary>
	public void Init(List<Player> lineUp)
	{
		if (mPlayers == null)
		{
			mPlayers = GetComponentsInChildren<PreGameLineupPlayerBehaviour>(true);
		}
		for (int i = 0; i < mPlayers.Length; i++)
		{
			mPlayers[i].Hide();
		}
		for (int i = 0; i < lineUp.Count; i++)
		{
			Player player = lineUp[i];
			Sprite rarity = CacheBehaviour.Instance.lineUpRaritiesDictionary.Dictionary[player.Card.Rarity.ToString()];
			mPlayers[player.Condition.Situation].Show(rarity, player.Condition.NumSanctioned > 0, player.Condition.Injured > 0, true);
		}
	}
}
