/*
 * Shows the current SuperCup match state by picking either a play countdown or a waiting
 * countdown, then starts the route into a match against the rival. Show reads the match-day
 * dictionary, records the match id and rival id, and activates one child panel. The play button
 * later uses those two fields to request the rival's profile and build a GameInfoStore before
 * changing scene. Countdown-end events from both child panels are passed on through one event to
 * listeners of this panel.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GameSparks.Api.Responses;

public class SuperCupPlayPanelPlayingFootBehaviour : MonoBehaviour {

    [SerializeField]
    private SuperCupPlayPlayingFootWaitBehaviour waitingPanel;

    [SerializeField]
    private SuperCupPlayPlayingFootPlayBehaviour playPanel;

    private bool waitingForNextRound;

    private bool waitingForNextPhase;

    private string idMatch;

    private string rivalId;

    public event Action OnPlayPlayingCountDownEnded;

    void Awake()
    {
        // Both child panels report the end of their countdown through the same handler, so a
        // listener cannot tell which one finished.
        waitingPanel.OnCountDownEnded += OnCountDownEnded;
        playPanel.OnCountDownEnded += OnCountDownEnded;
    }

    void OnDestroy()
    {
        waitingPanel.OnCountDownEnded -= OnCountDownEnded;
        playPanel.OnCountDownEnded -= OnCountDownEnded;
    }

    public void Show(Dictionary<string, System.Object> playerMatchDayInfo)
	{
		// Both panels are hidden first so that only the one chosen below stays visible.
		waitingPanel.Hide();
		playPanel.Hide();

        // When the round result is still pending, the phase end time from timePhaseToEnd drives
        // the waiting countdown and no match data is read.
        waitingForNextRound = (bool)playerMatchDayInfo["waitRoundResolution"];
        var timeToFinishPhase = Convert.ToDouble(playerMatchDayInfo["timePhaseToEnd"]);

        if (!waitingForNextRound)
        {
            Dictionary<string, System.Object> userMatchData = null;
            // cupMatch counts only when it is a non-null dictionary; otherwise null is passed on
            // to SuperCupUserRoundInfo.
            bool has_matches = playerMatchDayInfo["cupMatch"] != null && playerMatchDayInfo["cupMatch"].GetType() == typeof(Dictionary<string, System.Object>);
            if (has_matches)
            {
                userMatchData = (Dictionary<string, System.Object>)playerMatchDayInfo["cupMatch"];
            }
            var cupMatch = new SuperCupUserRoundInfo(userMatchData);

            // The rival is whichever player id is not the account's: if Player1Id is the user,
            // Player2Id is the rival, otherwise Player1Id is.
            rivalId = cupMatch.Player1Id.Equals(Account.Instance.Id) ? cupMatch.Player2Id : cupMatch.Player1Id;
            idMatch = cupMatch.IdMatch;

            // A first match whose time has run out means the second match is current; for example,
            // FirstMatch.TimeToFinish = 0 selects SecondMatch.
            var currentRound = cupMatch.FirstMatch.TimeToFinish <= 0d ? cupMatch.SecondMatch : cupMatch.FirstMatch;
            // An unplayed round shows the play panel if the user is the one to play, otherwise the
            // waiting panel with its waiting text; a played round shows the waiting panel without
            // that text.
            if (!currentRound.Played)
            {
                if (currentRound.IsUserPlaying)
                {
                    playPanel.Show(currentRound.TimeToFinish);
                }
                else
                {
                    waitingPanel.Show(currentRound.TimeToFinish, true);
                }
            }
            else
            {
                waitingPanel.Show(currentRound.TimeToFinish, false);
            }
        }
        else
        {
            waitingPanel.Show(timeToFinishPhase, false);
        }

		gameObject.SetActive (true);
	}

    public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void OnPlayButtonClicked()
	{
        // Uses the rivalId from the last Show, which is assigned only on the path where the round
        // is not pending.
        BackendRequests.UserRequest(rivalId, OnUserInfoReceived, true, true);
    }

    private void OnUserInfoReceived(bool ok, System.Object data)
    {
        if (ok)
        {
            Dictionary<string, System.Object> response = data as Dictionary<string, System.Object>;
            // On success the rival's data is read from the user entry of the response.
            Dictionary<string, System.Object> userInfo = response["user"] as Dictionary<string, System.Object>;

            UserOther info = new UserOther(userInfo);
            GoToPregame(info);
        }
        else
        {
            Dictionary<string, System.Object> scriptData = data as Dictionary<string, System.Object>;
            // On failure the returned data goes to the error handler as script data.
            ErrorHandler.Instance.ServerError(0, scriptData);
        }
    }

    private void GoToPregame(UserOther rivalInfo)
    {
        GameInfoStore gameInfo = new GameInfoStore();
        gameInfo.SetCupMatchId(idMatch);
        gameInfo.SetRivalInfo(rivalInfo);
        // The match info is stored and the pregame scene opened only after user info is fetched;
        // if the fetch fails, the start scene is loaded.
        gameInfo.FetchUserInfo(
            () =>
            {
                InfoStorageManager.Instance.StoredMatchInfo = gameInfo;
                ScenesManagerBehaviour.Instance.GoToPreGameScene();
            },
            () =>
            {
                ScenesManagerBehaviour.Instance.GoToStartScene();
            }
        );
    }

    private void OnCountDownEnded()
    {
        if (OnPlayPlayingCountDownEnded != null)
        {
            OnPlayPlayingCountDownEnded();
        }
    }
}
