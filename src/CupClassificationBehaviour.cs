/*
 * Builds a two-sided cup bracket view from a competition status dictionary. Init splits every
 * phase except the last into a left half and a right half, then passes each side to ShowRound,
 * which fills the scoreboards under the matching panel round by round. The last phase's first
 * match goes to its own final scoreboard. The panel scoreboard arrays are looked up on the first
 * Init and reused on later calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CupClassificationBehaviour : ClassificationBehaviourBase
{
	[SerializeField]
	GameObject leftPanel;
	
	[SerializeField]
	GameObject rightPanel;

	[SerializeField]
	StoryMatchDayScoreboardBehaviour finalScoreboard;

	CupRoundPanelBehaviour[] leftRoundsList;
	CupRoundPanelBehaviour[] rightRoundsList;

	List<StoryCupMatch>[] cupMatchesLeft;
	List<StoryCupMatch>[] cupMatchesRight;

	public override void Init (Dictionary<string, object> competitionStatus)
	{
		// Passing true to GetComponentsInChildren also collects inactive round panels, so hidden
		// rounds still line up by index with the data rounds.
		if (leftRoundsList == null)
		{
			leftRoundsList = leftPanel.GetComponentsInChildren<CupRoundPanelBehaviour>(true);
		}

		if (rightRoundsList == null)
		{
			rightRoundsList = rightPanel.GetComponentsInChildren<CupRoundPanelBehaviour>(true);
		}

		List<object> phases = (List<object>)competitionStatus ["phases"];
		// The last phase is the final, so it gets no slot on either side; for example, 4 phases
		// give 3 rounds per side.
		int rounds = phases.Count - 1;

		cupMatchesLeft = new List<StoryCupMatch>[rounds];
		cupMatchesRight = new List<StoryCupMatch>[rounds];

		for(int i = 0; i < phases.Count - 1; i++){
			cupMatchesLeft[i] = new List<StoryCupMatch>();
			cupMatchesRight[i] = new List<StoryCupMatch>();
			var left = cupMatchesLeft[i];
			var right = cupMatchesRight[i];

			var phase = (List<object>)phases[i];

			// The first halfTotal matches of a phase go left and the rest go right. With 8
			// matches, each side gets 4. With 3 matches, halfTotal is 1, so left gets 1 and right
			// gets 2. With a single match, halfTotal is 0 and it goes right.
			int halfTotal = phase.Count/2;

			for(int j = 0 ; j < phase.Count; j++){
				var match = (Dictionary<string, object>)phase[j];
				var m = new StoryCupMatch(match, StoryTrophyInfo.competition_type.cup, i);

				if(left.Count < halfTotal){
					left.Add(m);
				}else{
					right.Add(m);
				}
			}
		}

		ShowRound (cupMatchesLeft, leftRoundsList);
		ShowRound (cupMatchesRight, rightRoundsList);

		// Only index 0 of the last phase is read, and it is taken as the final match.
		var finalMatch = (Dictionary<string,object>)((List<object>)phases[phases.Count-1])[0];
		StoryCupMatch match3 = new StoryCupMatch (finalMatch, StoryTrophyInfo.competition_type.cup, phases.Count - 1);

		finalScoreboard.Init (match3);
	}

	private void ShowRound(List<StoryCupMatch>[] cupInfo, CupRoundPanelBehaviour[] cupScoreboards)
	{
		// Nothing is drawn for a side unless its round count equals its panel count. A mismatch
		// inside one round skips only that round's scoreboards.
		if (cupInfo.Length == cupScoreboards.Length)
		{
			for(int i = 0; i < cupInfo.Length ; i++)
			{
				List<StoryCupMatch> matches = cupInfo[i];
				StoryMatchDayScoreboardBehaviour[] scoreboards = cupScoreboards[i].RoundScoreboards;

				if (matches.Count == scoreboards.Length)
				{
					for(int j = 0; j < matches.Count; j++)
					{
						StoryCupMatch match = matches[j];
						StoryMatchDayScoreboardBehaviour scoreboard = scoreboards[j];
						scoreboard.Init(match);
					}
				}
				else
				{
					Debug.LogError ("MATCHS NUMBER MISMATCH IN ROUND " + i );
				}
			}
		}
		else
		{
			Debug.LogError ("ROUNDS NUMBER MISMATCH");
		}
	}

}
