/*
 * Fills a team panel: Init passes the crest, name and value through write-only private properties,
 * which draw the crest and set the two labels, with the value shown as plain integer text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreGameTeamBehaviour : MonoBehaviour
{
	[SerializeField]
	private CrestVisualBehaviour crest;
	[SerializeField]
	private Text teamNameLabel;
	[SerializeField]
	private Text teamValueLabel;

	#region GETTERS_SETTERS
	private Crest Crest
	{
		set
		{
			crest.DrawCrest(value);
		}
	}

	private string TeamName
	{
		set
		{
			teamNameLabel.text = value;
		}
	}

	private string TeamValue
	{
		set
		{
			teamValueLabel.text = value;
		}
	}
	#endregion

	#region PUBLIC_METHODS
	public void Init(Crest crest, string teamName, int teamValue)
	{
		Crest = crest;
		TeamName = teamName;
		TeamValue = teamValue.ToString();
	}
	#endregion
}
