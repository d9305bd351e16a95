/*
 * Fills a post-match summary panel. It sets a localized competition title, appends one extra event
 * to the caller's list, and creates a summary element under commentsHolder for each event whose
 * Special is neither NONE nor TOGOAL. It then activates the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;

public class PostGameCommentsBehaviour : MonoBehaviour
{
	[SerializeField] private Transform commentsHolder;
	[SerializeField] private Text competitionLabel;

	public void Show(List<GameInfoEvent> gameEventsList, string competitionName)
	{
		competitionLabel.text = Localization.Instance.Get(competitionName);

		// The new event goes into the caller's own list, so the list grows by one on every call.
		GameInfoEvent tempEvent = new GameInfoEvent(9);
		gameEventsList.Add(tempEvent);

		for (int i=0; i< gameEventsList.Count; i++)
		{
			GameInfoEvent e = gameEventsList[i];
			if (e.Special != GameInfoEvent.EventSpecial.NONE && e.Special!=GameInfoEvent.EventSpecial.TOGOAL)
			{
				string description = e.CommentParam1;
				// A second parameter is joined with a slash, for example "A / B". Without one,
				// only the first parameter is shown.
				if (!string.IsNullOrEmpty(e.CommentParam2))
					description += " / " + e.CommentParam2;

				// Own goals are credited to the rival of the event's team.
				GameInfoEvent.Team_t team = e.Special==GameInfoEvent.EventSpecial.OWNGOAL ? GameInfoEvent.GetRivalTeam(e.Team) : e.Team;

				SummaryElementBehaviour.InstantiateNewSummaryElement(
					team,
					e.Special,
					e.Minute.ToString("00"), 
					description, 
					commentsHolder, 
					e.CommentText);
			}
		}
		
		
		this.gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
