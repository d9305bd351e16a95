using UnityEngine;
using UnityEngine.UI;

public class StoryMatchDayResultTeamBehaviour : MonoBehaviour 
{
	[SerializeField]
	private Text teamNameLabel = null;

	[SerializeField]
	private CrestVisualBehaviour visualCrest = null;

	[SerializeField]
	private GameObject dummyCrestBackground = null;

	/// <summary>
	/// Activates the row before filling name and crest.
	/// </summary>
	public void Show(string teamName, Crest crest) {
		gameObject.SetActive (true);

		//Draw the team name.
		teamNameLabel.text = teamName;

		//Draw the crest
		visualCrest.DrawCrest (crest);
	}

	/// <summary>
	/// Empty slot: the row stays active while its name and crest are hidden.
	/// </summary>
	public void ShowEmpty() {
		gameObject.SetActive (true);

		//Hide the team label
		teamNameLabel.enabled = false;

		//Hide the crest
		visualCrest.gameObject.SetActive (false);
	}

	public void Hide() {
		gameObject.SetActive (false);
	}
}
