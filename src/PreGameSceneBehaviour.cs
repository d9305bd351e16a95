/*
 * Sets up the pre-match screen: it hides the shared lineup manager and listens for it closing, so
 * the panel can refresh with the chosen field players. Start shows the panel and runs forced
 * tutorial step 4. The tutorial's callback asks the backend to play a story match against the
 * stored rival's tactic, with the panel's handler receiving the reply.
 */
using System.Collections.Generic;
using UnityEngine;


public class PreGameSceneBehaviour : MonoBehaviour
{
	#region CONSTANTS
	private const string RANKING_FINISHED_KEY = "ranking_finished_key";
	private const string RANKING_FINISHED_TITLE_KEY = "ERR012_title";
	#endregion

	#region INSPECTOR_FIELDS
	[SerializeField]
	private PreGamePanelBehaviour preGamePanel;

	[SerializeField]
	private TutorialManager tutorial;
	#endregion

	#region PRIVATE_MEMBERS
	private bool isSimulation;
	private bool substractTickets;
	private bool useFieldAssistant;
	private bool isVideoReward;
	#endregion

	#region LIFE_CYCLE
	private void Awake()
	{
		LineupManager.Instance.OnLineupClosed += OnLineupClosed;
		// Hidden on Awake so the lineup only appears through OnLineupButtonClicked.
		LineupManager.Instance.Hide();
	}

	private void Start()
	{
		preGamePanel.Show();

		tutorial.ShowTutorialForced(4, () =>
		{
			var matchInfo = InfoStorageManager.Instance.StoredMatchInfo;
			BackendRequests.PlayMatchStory(matchInfo.Rival.Tactic, false, false, false, preGamePanel.OnPlayStoryMatchDone);
		});

		LoadingPopupBehaviour.Instance.Hide(false);
	}

	private void OnDestroy()
	{
		// The manager is reached through its shared Instance, so the handler is removed here to
		// stop it calling into this destroyed behaviour.
		LineupManager.Instance.OnLineupClosed -= OnLineupClosed;
	}
	#endregion

	#region EVENTS_HANDLING
	public void OnLineupButtonClicked()
	{
		LineupManager.Instance.Show();
	}

	public void OnLineupBackButtonClicked()
	{
		LineupManager.Instance.Close();
	}

	private void OnLineupClosed(List<Player> fieldPlayersInfo)
	{
		preGamePanel.UpdateUserInfo(fieldPlayersInfo);
	}
	#endregion

}
