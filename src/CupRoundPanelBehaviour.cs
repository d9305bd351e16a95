/*
 * Collects and caches the scoreboards under this round panel, inactive ones included. Their order
 * is the index that CupClassificationBehaviour pairs with each round's matches.
 */
using UnityEngine;

public class CupRoundPanelBehaviour : MonoBehaviour
{
	StoryMatchDayScoreboardBehaviour[] roundScoreboards;

	public StoryMatchDayScoreboardBehaviour[] RoundScoreboards
	{
		get
		{
			if(roundScoreboards == null)
			{
				roundScoreboards = GetComponentsInChildren<StoryMatchDayScoreboardBehaviour>(true);
			}
			return roundScoreboards;
		}
	}
}
