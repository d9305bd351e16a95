/*
 * Holds the team's players from the backend, split by teamSituation into field, bench and
 * NSummoned groups. GetTeamInfo also stores the team and training state on Account.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamStore
{
	private List<Dictionary<string, object>> nSummonedPlayersInfo;
	private List<Dictionary<string, object>> benchPlayersInfo;
	private List<Dictionary<string, object>> fieldPlayersInfo;
	private int tacticId;

	public TeamStore()
	{
		nSummonedPlayersInfo = new List<Dictionary<string, object>>();
		benchPlayersInfo = new List<Dictionary<string, object>>();
		fieldPlayersInfo = new List<Dictionary<string, object>>();
	}

	/// <summary>
	/// Each getter returns a new array, but the dictionaries inside it are shared with the store.
	/// </summary>
	public Dictionary<string, object>[] NSummonedPlayersInfo {
		get {
			return nSummonedPlayersInfo.ToArray();
		}
	}

	public Dictionary<string, object>[] BenchPlayersInfo {
		get {
			return benchPlayersInfo.ToArray();
		}
	}

	public Dictionary<string, object>[] FieldPlayersInfo {
		get {
			return fieldPlayersInfo.ToArray();
		}
	}

	public void GetTeamInfo(Action onComplete, Action onError)
	{
		BackendRequests.GetTeamRequest(delegate(bool ok, object result) {
			if(ok) {
				Dictionary<string, object> teamInfo = result as Dictionary<string, object>;
				Dictionary<string, object> stateInfo = (Dictionary<string, object>)teamInfo["state"];
				Account.Instance.State.SetStateInfo(stateInfo);
				Dictionary<string, object> stateTrainings = (Dictionary<string, object>)teamInfo["stateTrainings"];
				Account.Instance.StateTrainings.SetStateInfo(stateTrainings);
				object players = teamInfo["players"];
				List<object> playersList = players as List<object>;
				// The lists are cleared before refilling, so a repeated request replaces earlier
				// data instead of adding to it. Players whose teamSituation is not 0, 1 or 2 are
				// dropped.
				fieldPlayersInfo.Clear();
				benchPlayersInfo.Clear();
				nSummonedPlayersInfo.Clear();
				for(int i = 0; i < playersList.Count; i++) {
					Dictionary<string, object> liveInfo = playersList[i] as Dictionary<string, object>;
					int teamSituation = Convert.ToInt32(liveInfo["teamSituation"]);
					if(teamSituation == 0) {
						fieldPlayersInfo.Add(liveInfo);
					} else if(teamSituation == 1) {
						benchPlayersInfo.Add(liveInfo);
					} else if(teamSituation == 2) {
						nSummonedPlayersInfo.Add(liveInfo);
					}
				}
				// CardsLoaded is set before onComplete so LineupManager.LoadPlayersCards sees the
				// data as ready. On failure the lists and state are left as they were.
				if(LineupManager.Instance != null) {
					LineupManager.Instance.CardsLoaded = true;
				}
				if(onComplete != null) {
					onComplete();
				}
			} else if(onError != null) {
				onError();
			}
		});
	}
}
