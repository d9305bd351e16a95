/*
 * Drives the post-match screen from the stored match info. Start fills in team names, crests and
 * tactic cards, lights the glow of whichever tactic won the matchup, labels the result from the
 * user's side, and shows the event comments. Continuing swaps the comments for the rewards panel.
 * When that panel's animation-finished event fires, reward notifications and level-ups are queued
 * and the end button is unlocked. The end button then either returns to the previous scene or,
 * during the tutorial, forces tutorial step 5 before opening the packets scene.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PostGameSceneBehaviour : MonoBehaviour
{
	#region CONSTANTS
	private const string GO_TO_LINEUP_TITLE = "match_go_to_lineup";
	private const string GO_TO_LINEUP_MESSAGE = "match_go_to_lineup_desc";
	#endregion

	#region INSPECTOR_FIELDS
	[SerializeField]
	private Text userTeamName;

	[SerializeField]
	private Text rivalTeamName;

	[SerializeField]
	private CrestVisualBehaviour userCrest;

	[SerializeField]
	private CrestVisualBehaviour rivalCrest;

	[SerializeField]
	private Image userTacticImage;

	[SerializeField]
	private Image rivalTacticImage;

	[SerializeField]
	private Text userTacticName;

	[SerializeField]
	private Text rivalTacticName;

	[SerializeField]
	private GameObject userTacticGlow;

	[SerializeField]
	private GameObject rivalTacticGlow;

	[SerializeField]
	private PostGameCommentsBehaviour commentsPanel;

	[SerializeField]
	private PostGameRewardsBehaviour rewardsPanel;

	[SerializeField]
	private Animator topBarAnimator;

	[SerializeField]
	private AnimationClip topBarAnimationClip;

	[SerializeField]
	private Text homeResultLabel;

	[SerializeField]
	private Text awayResultLabel;

	[SerializeField]
	private Text resultLabel;

	[SerializeField]
	private FaderBehaviour fader;

	[SerializeField]
	private float fadeInTime;

	[SerializeField]
	private TutorialManager tutorial;
	#endregion

	#region PRIVATE_MEMBERS
	private GameInfoStore matchInfo;
	private Enums.Competition_t competition;

	private bool enableContinue;
	#endregion

	#region LIFE_CYCLE
	private void Awake()
	{
		// Subscribed here and removed in OnDestroy, so the handler is attached for exactly the
		// lifetime of this behaviour.
		rewardsPanel.OnRewardsAnimationFinished += OnRewardsAnimFinished;
	}

	private void Start()
	{
		AudioManager.Instance.PlayPostGame();
		LoadingPopupBehaviour.Instance.Hide(false);
		fader.FadeIn(fadeInTime);

		matchInfo = InfoStorageManager.Instance.StoredMatchInfo;
		userTeamName.text = matchInfo.UserTeamName;
		rivalTeamName.text = matchInfo.Rival.TeamName;
		userCrest.DrawCrest(matchInfo.UserCrest);
		rivalCrest.DrawCrest(matchInfo.Rival.Crest);

		int userTactic = matchInfo.UserTactic;
		int rivalTactic = matchInfo.Rival.Tactic;

		userTacticImage.sprite = CacheBehaviour.Instance.tacticsDictionary.Dictionary[userTactic.ToString()];
		userTacticName.text = Localization.Instance.Get("tactic_" + userTactic.ToString()).ToUpper();

		rivalTacticImage.sprite = CacheBehaviour.Instance.tacticsDictionary.Dictionary[rivalTactic.ToString()];
		rivalTacticName.text = Localization.Instance.Get("tactic_" + rivalTactic.ToString()).ToUpper();
		// 0 means both tactics are equal, so neither glow is shown; 1 lights the user's glow and 2
		// lights the rival's.
		int rpsResult = ResolveTactics(userTactic, rivalTactic);
		userTacticGlow.SetActive(rpsResult == 1);
		rivalTacticGlow.SetActive(rpsResult == 2);

		homeResultLabel.text = matchInfo.GoalsT1.ToString();
		awayResultLabel.text = matchInfo.GoalsT2.ToString();
		int scoreT1 = InfoStorageManager.Instance.StoredMatchInfo.GoalsT1;
		int scoreT2 = InfoStorageManager.Instance.StoredMatchInfo.GoalsT2;
		// Draw is the default and is kept when the scores are equal. GoalsT1 is the home score, so
		// an away user with GoalsT1 2 and GoalsT2 1 gets a defeat.
		string result = Localization.Instance.Get("lbl_draw");
		int userScore = matchInfo.UserHome ? scoreT1 : scoreT2;
		int rivalScore = matchInfo.UserHome ? scoreT2 : scoreT1;
		if (userScore > rivalScore)
		{
			result = Localization.Instance.Get("lbl_victory");
		}
		else if (userScore < rivalScore)
		{
			result = Localization.Instance.Get("lbl_defeat");
		}
		resultLabel.text = result;

		Dictionary<string, object> competitionInfo = InfoStorageManager.Instance.StoredMatchInfo.Competition;
		// The dictionary indexer throws if the "type" key is absent; the boxed value is converted
		// to int before the enum cast.
		competition = (Enums.Competition_t)Convert.ToInt32(competitionInfo["type"]);

		rewardsPanel.Hide();
		commentsPanel.Show(matchInfo.GameEventsList, competition.ToString());
	}

	private void OnDestroy()
	{
		rewardsPanel.OnRewardsAnimationFinished -= OnRewardsAnimFinished;
	}
	#endregion
	#region EVENTS_HANDLING
	public void OnContinueFromCommentsClicked()
	{
		// Layer -1 with normalized time 0 restarts the clip from its start, even if it already
		// played.
		topBarAnimator.Play(topBarAnimationClip.name, -1, 0f);

		commentsPanel.Hide();
		rewardsPanel.Show(matchInfo.PrizeCredits, matchInfo.PrizeXp, matchInfo.PrizePoints, matchInfo.Stadium, competition);
	}

	public void OnRewardsAnimFinished()
	{
		// When rewards exist, level-ups are shown only inside the notification callback, after the
		// rewards; without rewards they are shown straight away.
		if (matchInfo.RewardsInfo.Count > 0)
		{
			RewardsNotificationManager.Instance.CheckForRewards(matchInfo.RewardsInfo, () =>
			{
				if (InfoStorageManager.Instance.StoredMatchInfo.LevelUps.Count > 0)
				{
					LevelUpQueueBehaviour.Instance.GetLevelUps(InfoStorageManager.Instance.StoredMatchInfo.LevelUps, true);
				}
			});
		}
		else
		{
			if (InfoStorageManager.Instance.StoredMatchInfo.LevelUps.Count > 0)
			{
				LevelUpQueueBehaviour.Instance.GetLevelUps(InfoStorageManager.Instance.StoredMatchInfo.LevelUps, true);
			}
		}

		// Set right after the notifications are started, not when they end, so the end button
		// works as soon as the rewards animation finishes.
		enableContinue = true;
	}

	public void OnEndButtonClicked()
	{
		// Clicks before the rewards animation has finished are ignored.
		if (enableContinue)
		{
			if (Account.Instance.IsTutorialFinished)
			{
				// Flag is true only when the scene being returned to is the story scene, and is
				// set before GoBack leaves this one.
				InfoStorageManager.Instance.ReturningFromMatch = ScenesManagerBehaviour.Instance.LastScene.Equals(ScenesManagerBehaviour.Instance.StoryScene);
				ScenesManagerBehaviour.Instance.GoBack();
			}
			else
			{
				tutorial.ShowTutorialForced(5, () =>
				{
					ScenesManagerBehaviour.Instance.GoToPacketsScene();
				});
			}
		}
	}
	#endregion

	#region PRIVATE_METHODS
	/// <summary>
	/// Each of tactics 1 to 5 beats two others. For example, 2 vs 5 sets win2 and returns 1, while
	/// 5 vs 2 matches no rule and returns 2. Any unequal pair with no matching rule, including ids
	/// outside 1 to 5, counts as a team 2 win.
	/// </summary>
	private int ResolveTactics(int team1Tactic, int team2Tactic)
	{
		int playerRps = 0;

		if (team1Tactic != team2Tactic)
		{
			//team 1 wins
			bool win1 = team1Tactic == 1 && (team2Tactic == 2 || team2Tactic == 3);
			bool win2 = team1Tactic == 2 && (team2Tactic == 3 || team2Tactic == 5);
			bool win3 = team1Tactic == 3 && (team2Tactic == 4 || team2Tactic == 5);
			bool win4 = team1Tactic == 4 && (team2Tactic == 1 || team2Tactic == 2);
			bool win5 = team1Tactic == 5 && (team2Tactic == 1 || team2Tactic == 4);

			bool t1Wins = win1 || win2 || win3 || win4 || win5;
			playerRps = t1Wins ? 1 : 2;
		}
		return playerRps;
	}
	#endregion
}
