using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// Class <c>PreGamePlayerBehaviour</c> Defines the logic associated with the pre-game player interface in which
/// user teams data and rival data is displayed previous a match.
/// See <c>PreGamePanelBehaviour</c>, <c>PreGameTeamBehaviour</c>, <c>PreGameStatisticsBehaviour</c>
/// and <c>PreGameTacticsBehaviour</c> for more information.
/// </summary>
public class PreGamePlayerBehaviour : MonoBehaviour
{
	/// <summary>
	/// Defines a reference to the user or the rival player behaviour.
	/// </summary>
	[SerializeField]
	private PreGameTeamBehaviour teamInfoBehaviour;

	/// <summary>
	/// Defines a referece to the statistics behaviour tha handles the statistics panel.
	/// </summary>
	[SerializeField]
	private PreGameStatisticsBehaviour statisticsBehaviour;

	/// <summary>
	/// Defines a reference to the tactics behaviour that handles the tactic panel.
	/// </summary>
	[SerializeField]
	private PreGameTacticsBehaviour tacticBehaviour;

	/// <summary>
	/// Defines a reference to the lineup behaviour that handles the lineup panel.
	/// </summary>
	[SerializeField]
	private PreGameLineupBehaviour lineupBehaviour;

	/// <summary>
	/// Inits the player data and sets the required parameters for each section.
	/// </summary>
	/// <param name="isUser">Defines if the player is the user of the rival</param>
	/// <param name="crest">Team crest</param>
	/// <param name="teamName">Team name</param>
	/// <param name="teamRate">Team rate</param>
	/// <param name="lineup">Team lineup</param>
	/// <param name="tactic">Team tactic</param>
	/// <param name="stateTrainings">Team trainings</param>
	public void Init(bool isUser, Crest crest, string teamName, int teamRate, List<Player> lineup, int tactic, StateTrainingsInfo stateTrainings)
	{
		// This overload computes the bars from Player cards and trainings; the story overload
		// below takes ready values.
		teamInfoBehaviour.Init(crest, teamName, teamRate);
		statisticsBehaviour.Init(isUser, lineup, stateTrainings);
		tacticBehaviour.Init(isUser, tactic);
		lineupBehaviour.Init(isUser, lineup);
	}

	/// <summary>
	/// Init the storyline opponent with the given parameters.
	/// </summary>
	/// <param name="isUser">Defines if the player is the user of the rival</param>
	/// <param name="crest">Team crest</param>
	/// <param name="teamName">Team name</param>
	/// <param name="teamRate">Team rate</param>
	/// <param name="lineup">Team lineup</param>
	/// <param name="tactic">Team tactic</param>
	/// <param name="statistics">Team statistics</param>
	public void Init(bool isUser, Crest crest, string teamName, int teamRate, List<StoryPlayer> lineup, int tactic, List<float> statistics)
	{
		teamInfoBehaviour.Init(crest, teamName, teamRate);
		// Story statistics are indexed by bar, so the list needs at least as many values as there
		// are bars.
		statisticsBehaviour.Init(statistics);
		tacticBehaviour.Init(isUser, tactic);
		lineupBehaviour.Init(isUser, lineup);
	}

	/// <summary>
	/// Updates the user info summary.
	/// </summary>
	/// <param name="lineup">Updated lineup</param>
	public void UpdateInfo(List<Player> lineup)
	{
		// Always recomputed as the user side, which also overwrites Account.State through the
		// statistics code.
		statisticsBehaviour.Init(true, lineup, Account.Instance.StateTrainings);
		lineupBehaviour.Init(true, lineup);
	}
}
