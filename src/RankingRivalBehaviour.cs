/*
 * Shows one rival row in the ranking list and handles its two buttons. ShowValues builds a
 * UserOther from the row data, fills the labels and crest, and keeps the rival's Id. Both buttons
 * request that user from the backend by this Id. A plain click opens the user popup, while a
 * challenge stores a GameInfoStore and moves to the pre-game scene. Failures in both cases go to
 * the error handler under the same scenario.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingRivalBehaviour : MonoBehaviour {
	[SerializeField]
	private	Text				rivalNameLabel;

	[SerializeField]
	private	Text				rivalLevelLabel;
	
	[SerializeField]
	private	Text				rivalTeamValueLabel;

	[SerializeField]
	private	CrestVisualBehaviour	visualCrest;

	/// <summary>
	/// Set only by ShowValues; until then it is null, and the buttons would request with a null id.
	/// </summary>
	private	string				idUser;


	public	void			ShowValues(Dictionary<string, object> rivalInfo) {
		UserOther	rivalData	= new UserOther(rivalInfo);
		
		rivalNameLabel.text		= rivalData.TeamName;
		rivalLevelLabel.text	= rivalData.Level.ToString();
		rivalTeamValueLabel.text	= rivalData.TeamRate.ToString();
		
		visualCrest.DrawCrest	(rivalData.Crest);

		this.idUser	= rivalData.Id;
	}
	
	public	void			OnChallengeButtonClick() {
		// This is the same request as OnClick, differing only in the last flag and the callback.
		BackendRequests.UserRequest	(idUser, OnRivalChallengedCallback, true,
																		true);
	}

	public	void			OnClick() {
		BackendRequests.UserRequest	(idUser, OnRivalInfoLoaded, true, false);
	}

	private	void			OnRivalInfoLoaded(bool success, object data) {
		if	(success) {
			AudioManager.Instance.PlayButton1Sound();
			
			Dictionary<string, object> tmpData	= data
													as	Dictionary<string, object>;
			// A successful response must wrap the profile under "user". If data is not a
			// dictionary, tmpData is null and this indexer throws.
			Dictionary<string, object> userData	= tmpData["user"]
													as	Dictionary<string, object>;
	
			UserOther	userInfo	= new UserOther(userData);
			
			UserPopupBehaviour.Instance.Show(userInfo);
		}
		else {
			Dictionary<string, object> res	= data as Dictionary<string, object>;

			ErrorHandler.Instance.ServerError(Enums.SCRENARIO.SCR_GET_USER_INFO,
																	res, null,
																	ErrorHandler.auth_type.none);
		}
	}

	private	void			OnRivalChallengedCallback(bool success, object data) {
		if	(success) {
			AudioManager.Instance.PlayButton1Sound();
			
			Dictionary<string, object> tmpData	= data
													as	Dictionary<string, object>;
			Dictionary<string, object> userData	= tmpData["user"]
													as	Dictionary<string, object>;
	
			UserOther	userInfo	= new UserOther(userData);
			
			GoToPregame(userInfo);
		}
		else {
			Dictionary<string, object> res	= data as Dictionary<string, object>;

			ErrorHandler.Instance.ServerError(Enums.SCRENARIO.SCR_GET_USER_INFO,
																	res, null,
																	ErrorHandler.auth_type.none);
		}
	}

	private	void			GoToPregame(UserOther rivalInfo) {
		GameInfoStore	gameInfo	= new GameInfoStore();
		gameInfo.SetRivalInfo(rivalInfo);
		// The first callback runs when the fetch succeeds: the match info is stored before the
		// scene change is requested. The second callback sends the player to the start scene if
		// the tutorial is finished, otherwise to login.
		gameInfo.FetchUserInfo(() => {
			InfoStorageManager.Instance.StoredMatchInfo	= gameInfo;
			ScenesManagerBehaviour.Instance.GoToPreGameScene();
		}, () => {
			if	(Account.Instance.IsTutorialFinished) {
				ScenesManagerBehaviour.Instance.GoToStartScene();
			}
			else {
				ScenesManagerBehaviour.Instance.GoToLoginScene();
			}
		});
	}
}
