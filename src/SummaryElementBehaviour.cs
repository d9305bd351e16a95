/*
 * Builds one row of a match event summary. The static factory picks a prefab from Resources by
 * event kind, parents it and resets its transform. It then initialises the row either as a game
 * event, with an icon on the acting team's side plus minute and player labels, or as an info row
 * showing a minute and a message. Goal rows additionally enable their prefab's animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummaryElementBehaviour : MonoBehaviour
{
	#region CONSTANTS
	private const string LABEL_GOAL = "lbl_goal";
	private const string LABEL_HALF = "lbl_halfTime";
	private const string LABEL_END = "lbl_endGame";
	private const string SMALL_SUMMARY_NAME = "SmallSummaryElement";
	private const string BIG_SUMMARY_NAME = "BigSummaryElement";
	private const string INFO_SUMMARY_NAME = "InfoSummaryElement";
	private const string QUOTATION_MARK = "'";
	#endregion

	#region INSPECTOR_FIELDS
	[SerializeField]
	private GameObject injurySprite;

	[SerializeField]
	private GameObject yCardSprite;

	[SerializeField]
	private GameObject rCardSprite;

	[SerializeField]
	private GameObject changeSprite;

	[SerializeField]
	private GameObject dYCardSprite;

	[SerializeField]
	private GameObject goalSprite;

	[SerializeField]
	private GameObject refereeSprite;

	[SerializeField]
	private Transform specialTrans;
	[SerializeField]
	private Transform specialT1Pos;
	[SerializeField]
	private Transform specialT2Pos;

	[SerializeField]
	private Text specialLabel;

	[SerializeField]
	private Text minuteLabel;

	[SerializeField]
	private Text playerLabelT1;

	[SerializeField]
	private Text playerLabelT2;

	[SerializeField]
	private AnimationClip goalAnimation;
	#endregion

	#region PRIVATE_MEMBERS
	private Animator goalAnimator;
	#endregion

	#region PUBLIC_METHODS
	public static SummaryElementBehaviour InstantiateNewSummaryElement(GameInfoEvent.Team_t team, GameInfoEvent.EventSpecial special, string minute, string player, Transform parent, string message)
	{
		string summaryName = string.Empty;
		// NOGAME marks a non-game message, which uses the info prefab and the message text instead
		// of a player.
		bool isPlayer = special == GameInfoEvent.EventSpecial.NOGAME;

		if (!isPlayer)
		{
			// Goals, own goals, second half and end of match get the big prefab; cards, injuries,
			// changes and any other event kind get the small one.
			bool isSmallElement = special != GameInfoEvent.EventSpecial.GOAL &&
				special != GameInfoEvent.EventSpecial.OWNGOAL &&
				special != GameInfoEvent.EventSpecial.SECONDHALF &&
				special != GameInfoEvent.EventSpecial.ENDMATCH;

			if (isSmallElement)
			{
				summaryName = SMALL_SUMMARY_NAME;
			}
			else
			{
				summaryName = BIG_SUMMARY_NAME;
			}
		}
		else
		{
			summaryName = INFO_SUMMARY_NAME;
		}

		// The prefab name must match an asset directly under a Resources folder for the load to
		// find it.
		GameObject newSummaryElement = Instantiate(Resources.Load(summaryName) as GameObject);
		newSummaryElement.transform.SetParent(parent);
		// SetParent keeps the world position by default, so local position and scale are reset
		// afterwards to sit at the parent's origin at unit size.
		newSummaryElement.transform.localPosition = Vector3.zero;
		newSummaryElement.transform.localScale = Vector3.one;

		SummaryElementBehaviour behaviour = newSummaryElement.GetComponent<SummaryElementBehaviour> ();
		if (special != GameInfoEvent.EventSpecial.NOGAME)
		{
			behaviour.InitSummaryElement(team, special, minute, player);
		}
		else
		{
			behaviour.InitInfoSummaryElement(minute, message);
		}
		return behaviour;
	}
	#endregion

	#region PRIVATE_METHODS
	private void InitSummaryElement(GameInfoEvent.Team_t team, GameInfoEvent.EventSpecial special, string minute, string player)
	{
		// The animator stays disabled for every event except goals and own goals, which enable it
		// in ActiveSpecialIcon.
		goalAnimator = GetComponent<Animator>();
		if (goalAnimator != null)
		{
			goalAnimator.enabled = false;
		}
		// Both team labels are cleared first, so only the acting team's side shows a player name.
		playerLabelT1.text = string.Empty;
		playerLabelT2.text = string.Empty;

		ActiveSpecialIcon(team, special);

		// Second-half and end-of-match rows show no minute or player; ActiveSpecialIcon has
		// already blanked the minute label for them.
		if (special != GameInfoEvent.EventSpecial.SECONDHALF && special != GameInfoEvent.EventSpecial.ENDMATCH)
		{
			if (team == GameInfoEvent.Team_t.TEAM1)
			{
				SetLabels(playerLabelT1, minute, player);
			}
			else
			{
				SetLabels(playerLabelT2, minute, player);
			}
		}
	}
	
	/// <summary>
	/// Info rows always write the message into the team 1 label, whatever team the event had.
	/// </summary>
	private void InitInfoSummaryElement(string minute, string message)
	{
		SetLabelsMessage(playerLabelT1, minute, message);
	}

	private void ActiveSpecialIcon(GameInfoEvent.Team_t team, GameInfoEvent.EventSpecial special)
	{
		// Team 1 uses the first anchor and every other team value uses the second; the switch
		// applies this position only to team-specific icons.
		Vector3 localPos = (team == GameInfoEvent.Team_t.TEAM1) ? specialT1Pos.localPosition : specialT2Pos.localPosition;
		switch (special)
		{
			case GameInfoEvent.EventSpecial.CHANGE:
				specialTrans.localPosition = localPos;
				changeSprite.SetActive(true);
				break;
			case GameInfoEvent.EventSpecial.OWNGOAL:
 			case GameInfoEvent.EventSpecial.GOAL:
				specialTrans.localPosition = localPos;
				goalSprite.SetActive(true);
				goalAnimator.enabled = true;
				specialLabel.text = Localization.Instance.Get(LABEL_GOAL);
				break;
			case GameInfoEvent.EventSpecial.SECONDHALF:
			case GameInfoEvent.EventSpecial.ENDMATCH:
				// Referee rows leave specialTrans where the prefab put it and clear the minute,
				// since these events are not tied to a team.
				minuteLabel.text = string.Empty;
				refereeSprite.SetActive(true);
				specialLabel.text = special == GameInfoEvent.EventSpecial.SECONDHALF ? Localization.Instance.Get(LABEL_HALF) : Localization.Instance.Get(LABEL_END);
				break;
			case GameInfoEvent.EventSpecial.INJURY:
				specialTrans.localPosition = localPos;
				injurySprite.SetActive(true);
				break;
			case GameInfoEvent.EventSpecial.RCARD:
				specialTrans.localPosition = localPos;
				rCardSprite.SetActive(true);
				break;
			case GameInfoEvent.EventSpecial.YCARD:
				specialTrans.localPosition = localPos;
				yCardSprite.SetActive(true);
				break;
			case GameInfoEvent.EventSpecial.DYCARD:
				specialTrans.localPosition = localPos;
				dYCardSprite.SetActive(true);
				break;
		}
	}

	private void SetLabels(Text player, string minuteString, string playerString)
	{
		// The minute gets an apostrophe appended, so "45" is shown as "45'".
		minuteLabel.text = minuteString + QUOTATION_MARK;
		player.text = playerString;

		minuteLabel.gameObject.SetActive(true);
		player.gameObject.SetActive(true);
	}
	private void SetLabelsMessage(Text player, string minuteString, string message)
	{
		minuteLabel.text = minuteString + QUOTATION_MARK;
		player.text = message;

		minuteLabel.gameObject.SetActive(true);
		player.gameObject.SetActive(true);
	}
	#endregion
}
