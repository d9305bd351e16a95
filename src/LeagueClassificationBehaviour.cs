/*
 * Rebuilds the league table by removing existing rows and then creating one row per entry in
 * "classification" under contentHolder.
 */
using System.Collections.Generic;

using UnityEngine;


public class LeagueClassificationBehaviour : ClassificationBehaviourBase
{
	[SerializeField]
	Transform contentHolder;

	public override void Init (Dictionary<string, object> competitionStatus)
	{
		ClearHolder ();

		List<object> classification = (List<object>)competitionStatus ["classification"];

		for (int i = 0; i < classification.Count; i++) 
		{
			Dictionary<string, object> position = (Dictionary<string, object>)classification [i];
			// Rows are created in list order, and each is given its 1-based rank, i + 1.
			LeagueClassificationItemBehaviour.InstantiateNew (position, i+1, contentHolder);
		}

	}

	private void ClearHolder()
	{
		for (int i = 0; i < contentHolder.childCount; i++)
		{
			GameObject.Destroy(contentHolder.GetChild(i).gameObject);
		}
	}
}
