/*
 * Shows the supercup state on the start screen and keeps it current. Each GetCupNextMatch reply
 * clears every panel and enables one combination: not started (enrolled, not enrolled or
 * preparing), in progress (play match, wait match or wait for the next round), or finished (won or
 * lost, with a rewards note). A Stopwatch-based coroutine counts down to the time the server gives
 * and then requests the info again, so the screen moves through the states by polling; the
 * preparing state polls through Invoke instead. Enrolling updates the account and shows the
 * enrolled panel without a new request.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;

using GameSparks.Core;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

public class SupercupCompBehaviour : MonoBehaviour
{
    private const string ROUND_LABEL_PREFIX = "supercup_round_";
    private const string SUPERCUP_FINISHED = "supercup_finished";
    private const string SUPERCUP_LOCAL_PUSH_TITLE = "supercup_local_push_title";
    private const string SUPERCUP_LOCAL_PUSH_MESSAGE = "supercup_local_push_message";

	[SerializeField] private GameObject notStartedPanel;
    [SerializeField] private GameObject waitingLabel;
    [SerializeField] private GameObject nextSupercupLabel;
    [SerializeField] private GameObject preparingLabel;
    [SerializeField] private GameObject enrollButton;

    [SerializeField] private GameObject playPanel;
    [SerializeField] private GameObject inProgressPanel;
    [SerializeField] private GameObject playMatch;
    [SerializeField] private GameObject waitMatch;
    [SerializeField] private GameObject waitingForNextRound;

    [SerializeField] private GameObject finishedPanel;
    [SerializeField] private GameObject winMessage;
    [SerializeField] private GameObject loseMessage;
    [SerializeField] private GameObject rewardsMessage;

    [SerializeField] private TextMeshProUGUI roundLabel;
    [SerializeField] private Text countDownLabel;
    [SerializeField] private Text costLabel;
    [SerializeField] private GameObject creditsIcon;
    /// <summary>
    /// Delay in seconds, passed to Invoke, before the server is asked again while the cup is being
    /// prepared.
    /// </summary>
    [SerializeField] private float preparingResetTime;

    /// <summary>
    /// Milliseconds to count down, measured from the moment timer was started.
    /// </summary>
    double counterTimeFinish;
    Stopwatch timer;
    TimeSpan timeSpan;

    void Awake()
    {
        // Clearing in Awake means nothing shows until the first reply arrives and enables a panel.
        ClearPanels();
    }

    void Start()
    {
        GetSupercupInfo();
    }

    public void OnPlayButtonClicked()
    {
        ScenesManagerBehaviour.Instance.GoToSuperCupScene();
    }

    public void OnEnrollButtonClicked()
    {
        // The enroll reply carries the updated credit balance, which replaces the local value.
        BackendRequests.EnrollInCup(((bool ok, System.Object result) =>
        {
            if (ok)
            {
                Dictionary<string, System.Object> rewards_obj = (Dictionary<string, System.Object>)result;

                int credits = System.Convert.ToInt32(rewards_obj["credits"]);
                Account.Instance.Credits = credits;
                Account.Instance.IsEnrolledInSuperCup = true;
                // ClearPanels has to run first because each Enable method only switches elements
                // on.
                ClearPanels();
                EnableNotStartedEnrolledPanel();
                RewardsNotificationManager.Instance.RewardsConsecutionCheck(result);
            }
            else
            {
                var error = result as Dictionary<string, System.Object>;
                ErrorHandler.Instance.ServerError(0, error);
            }
        }));
    }

    /// <summary>
    /// Resets every element the Enable methods can switch on; the Enable methods rely on this so
    /// that exactly one state is shown.
    /// </summary>
    private void ClearPanels()
    {
        notStartedPanel.SetActive(false);
        waitingLabel.SetActive(false);
        enrollButton.SetActive(false);
        nextSupercupLabel.SetActive(false);
        preparingLabel.SetActive(false);

        playPanel.SetActive(false);
        inProgressPanel.SetActive(false);
        playMatch.SetActive(false);
        waitMatch.SetActive(false);
        waitingForNextRound.SetActive(false);

        finishedPanel.SetActive(false);
        winMessage.SetActive(false);
        loseMessage.SetActive(false);
        rewardsMessage.SetActive(false);

        countDownLabel.enabled = false;
        costLabel.enabled = false;
        creditsIcon.SetActive(false);

    }

    private void GetSupercupInfo()
    {
        BackendRequests.GetCupNextMatch(OnNextMatchInfoReceived);
    }

    private void OnNextMatchInfoReceived(bool ok, System.Object result)
    {
        if (ok)
        {
            ClearPanels();
            var result_obj = (Dictionary<string, System.Object>)result;
            // A cup match counts only when cupMatch is exactly a Dictionary<string, object>; null
            // or any other type means there is no active cup.
            bool hasCupMatch = result_obj["cupMatch"] != null && result_obj["cupMatch"].GetType() == typeof(Dictionary<string, System.Object>);
            // Stored on the account before the branch below, which reads it back.
            Account.Instance.HasActiveSupercup = hasCupMatch;
            bool isEnrolled = Account.Instance.IsEnrolledInSuperCup;


            // THE CUP IS NOT IN PLAY
            if (!Account.Instance.HasActiveSupercup)
            {
                int cost = System.Convert.ToInt32(result_obj["cost"]);
                costLabel.text = cost.ToString();
                // timeToNext is in milliseconds, the same unit the countdown uses.
                double timeToNext = System.Convert.ToDouble(result_obj["timeToNext"]);
                if (timeToNext > 0)
                {
                    counterTimeFinish = timeToNext;
                    timer = new Stopwatch();
                    timer.Start();
                    StartCoroutine("TimeCountDown");
                    //He is not enrolled
                    if (!isEnrolled)
                    {
                        EnableNotStartedNotEnrolledPanel();
                    }
                    else
                    {
                        EnableNotStartedEnrolledPanel();
                    }
                }
                else
                {
                    // With no time left the cup is treated as preparing: no countdown runs, and
                    // the info is requested again after preparingResetTime seconds.
                    Invoke("GetSupercupInfo", preparingResetTime);
                    EnableNotStartedPreparingPanel();
                }
            }
            // THE CUP IS IN PLAY
            else
            {
                // An empty rewards list shows the match state; otherwise the first reward selects
                // a finished panel.
                List<System.Object> rewards_list = (List<System.Object>)result_obj["rewards"];
                if (rewards_list.Count == 0)
                {
                    if (hasCupMatch)
                    {
                        Dictionary<string, System.Object> userMatch = (Dictionary<string, System.Object>)result_obj["cupMatch"];
                        int numPhase = System.Convert.ToInt32(userMatch["numPhase"]);
                        // The key is the prefix plus the phase number, so a numPhase of 2 looks up
                        // "supercup_round_2".
                        roundLabel.text = Localization.Instance.Get(ROUND_LABEL_PREFIX + numPhase);

                        var cupManager = new SuperCupUserRoundInfo(userMatch);
                        // FirstMatch is current while its TimeToFinish is above zero; once that
                        // reaches zero, SecondMatch is used.
                        var actualRoundInfo = cupManager.FirstMatch.TimeToFinish > 0 ? cupManager.FirstMatch : cupManager.SecondMatch;

                        // A played first match shows the wait-match panel, and a played second
                        // match waits for the next round. An unplayed match shows the play panel
                        // if IsUserPlaying, otherwise the matching waiting panel. Each case counts
                        // down to the chosen match's TimeToFinish.
                        if (actualRoundInfo.Played)
                        {
                            if (actualRoundInfo.IsFirst)
                            {
                                counterTimeFinish = cupManager.FirstMatch.TimeToFinish;
                                EnableInProgressWaitingMatchPanel();
                            }
                            else
                            {
                                counterTimeFinish = cupManager.SecondMatch.TimeToFinish;
                                EnableInProgressWaitingRoundPanel();
                            }
                        }
                        else if (actualRoundInfo.IsFirst)
                        {
                            if (actualRoundInfo.IsUserPlaying)
                            {
                                counterTimeFinish = cupManager.FirstMatch.TimeToFinish;
                                EnableInProgressPlayMatchPanel();
                            }
                            else
                            {
                                EnableInProgressWaitingMatchPanel();
                                counterTimeFinish = cupManager.FirstMatch.TimeToFinish;
                            }
                        }
                        else if (actualRoundInfo.IsUserPlaying)
                        {
                            counterTimeFinish = cupManager.SecondMatch.TimeToFinish;
                            EnableInProgressPlayMatchPanel();
                        }
                        else
                        {
                            EnableInProgressWaitingRoundPanel();
                            counterTimeFinish = cupManager.SecondMatch.TimeToFinish;
                        }
                    }
                }
                else
                {
                    // Only the first reward is read. Phase 0 shows the finished label and the won
                    // panel; any other phase shows the lost panel labelled with that round.
                    Dictionary<string, System.Object> reward = (Dictionary<string, System.Object>)rewards_list[0];
                    int phase = System.Convert.ToInt32(reward["phase"]);
                    roundLabel.text = phase != 0 ? Localization.Instance.Get(ROUND_LABEL_PREFIX + phase) : Localization.Instance.Get(SUPERCUP_FINISHED);

                    bool consume = (bool)reward["consume"];
                    if (phase != 0)
                    {
                        // The argument passed is !consume, so the rewards message is visible when
                        // consume is false.
                        EnableFinishedLostPanel(!consume);
                    }
                    else
                    {
                        EnableFinishedWonPanel(!consume);
                    }

                    counterTimeFinish = System.Convert.ToDouble(result_obj["timeToNext"]);
                }

                // Every in-play branch restarts the stopwatch, so counterTimeFinish is measured
                // from this reply.
                timer = new Stopwatch();
                timer.Start();
                StartCoroutine(TimeCountDown());

                // Example: 7,200,000 ms schedules the notification 7200 seconds ahead; a value of
                // zero or less schedules none.
                if(counterTimeFinish > 0)
                {
                    System.TimeSpan timespan = System.TimeSpan.FromMilliseconds(counterTimeFinish);
                    int seconds = System.Convert.ToInt32(timespan.TotalSeconds);
                    var title = Localization.Instance.Get(SUPERCUP_LOCAL_PUSH_TITLE);
                    var message = Localization.Instance.Get(SUPERCUP_LOCAL_PUSH_MESSAGE);
                    UTNotifications.Manager.Instance.ScheduleNotification(seconds, title, message, 2);
                }
            }
        }
        else
        {
            // The as cast yields null when the data is not a dictionary, and the result goes to
            // the error handler with code 0.
            var error = result as Dictionary<string, System.Object>;
            ErrorHandler.Instance.ServerError(0, error);
        }
    }

    /// <summary>
    /// Enrolled but not started: shows the countdown and the waiting text, with no enroll button or
    /// cost.
    /// </summary>
    private void EnableNotStartedEnrolledPanel()
    {
        notStartedPanel.SetActive(true);
        nextSupercupLabel.SetActive(true);
        waitingLabel.SetActive(true);
        countDownLabel.enabled = true;
    }

    /// <summary>
    /// The only state that shows the cost and the credits icon, next to the enroll button.
    /// </summary>
    private void EnableNotStartedNotEnrolledPanel()
    {
        notStartedPanel.SetActive(true);
        nextSupercupLabel.SetActive(true);
        enrollButton.SetActive(true);
        countDownLabel.enabled = true;
        costLabel.enabled = true;
        creditsIcon.SetActive(true);
    }

    /// <summary>
    /// Preparing leaves countDownLabel disabled, in line with the branch that starts no countdown.
    /// </summary>
    private void EnableNotStartedPreparingPanel()
    {
        notStartedPanel.SetActive(true);
        preparingLabel.SetActive(true);
    }

    private void EnableInProgressPlayMatchPanel()
    {
        playPanel.SetActive(true);
        inProgressPanel.SetActive(true);
        playMatch.SetActive(true);
        countDownLabel.enabled = true;
    }

    private void EnableInProgressWaitingMatchPanel()
    {
        playPanel.SetActive(true);
        inProgressPanel.SetActive(true);
        waitMatch.SetActive(true);
        countDownLabel.enabled = true;
    }

    private void EnableInProgressWaitingRoundPanel()
    {
        playPanel.SetActive(true);
        inProgressPanel.SetActive(true);
        waitingForNextRound.SetActive(true);
        countDownLabel.enabled = true;
    }

    /// <summary>
    /// consumedRewards controls only rewardsMessage; both finished panels share playPanel and
    /// finishedPanel.
    /// </summary>
    private void EnableFinishedWonPanel(bool consumedRewards)
    {
        playPanel.SetActive(true);
        finishedPanel.SetActive(true);
        winMessage.SetActive(true);
        rewardsMessage.SetActive(consumedRewards);
        countDownLabel.enabled = true;
    }

    private void EnableFinishedLostPanel(bool consumedRewards)
    {
        playPanel.SetActive(true);
        finishedPanel.SetActive(true);
        loseMessage.SetActive(true);
        rewardsMessage.SetActive(consumedRewards);
        countDownLabel.enabled = true;
    }

    IEnumerator TimeCountDown()
    {
        // Only the first character of each localized unit word is used as its suffix; an empty
        // localized string throws here.
        char days = Localization.Instance.Get("days_key")[0];
        char hours = Localization.Instance.Get("hours_key")[0];
        char minutes = Localization.Instance.Get("minutes_key")[0];

        // Remaining time is the counter minus the stopwatch's real elapsed time, so slow frames do
        // not stretch the countdown.
        while (timer.ElapsedMilliseconds <= counterTimeFinish)
        {
            timeSpan = System.TimeSpan.FromMilliseconds(counterTimeFinish - timer.ElapsedMilliseconds);
            // Example: 90,061,000 ms remaining is 1 day, 1 h, 1 min and 1 s, and prints 01, 01 and
            // 01, each followed by its unit character; seconds are not shown, so the text changes
            // once a minute.
            countDownLabel.text = string.Format("{0:D2}" + days + " {1:D2}" + hours + " {2:D2}" + minutes,
                timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
            yield return new WaitForSeconds(1f);
        }

        // After the loop the state is requested again, which clears the panels and may start a new
        // countdown for the next state.
        StopCoroutine("TimeCountDown");
        GetSupercupInfo();
    }
}
