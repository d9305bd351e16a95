/*
 * Shows the four training statistics and a training countdown on the start screen. Start collects
 * the statistic widgets and requests the training data. The reply fills trainingValues. When
 * editing is locked, it starts a one-second countdown and schedules a local notification;
 * otherwise it shows the train-your-team prompt. ShowStatisticsValues then pairs the values with
 * the widgets by index.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using GameSparks.Core;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;

using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

public class StartTrainingsBehaviour : MonoBehaviour 
{
    private const string TRAIN_YOUR_TEAM_KEY = "train_your_team_key";
    private const string RESET_KEY = "shop_end_label";
    private const string TRAINING_LOCAL_PUSH_TITLE = "training_local_push_title";
    private const string TRAINING_LOCAL_PUSH_MESSAGE = "training_local_push_message";

	[SerializeField] Text countdownLabel;

	LineUpStatisticsBehaviour[] statisticsList;

    int[] trainingValues;
    string setTrainingCountdownText;
    double trainingTimeRemaining;

    System.TimeSpan timeSpan;

    string localizedRestart;

	void Start () 
    {
		// Widgets come in hierarchy order, and ShowStatisticsValues indexes them against
		// trainingValues.
		statisticsList = GetComponentsInChildren<LineUpStatisticsBehaviour>();

        localizedRestart = "<color=#FFC451FF>" + Localization.Instance.Get(RESET_KEY, Localization.StringModifier.TO_UPPER)+ "</color>";
        BackendRequests.GetTrainings(OnGetTrainingsInfoDone);
	}

    public void GoToTrainings()
    {
        ScenesManagerBehaviour.Instance.GoToTrainningScene();
    }

    void OnGetTrainingsInfoDone(bool success, System.Object data)
    {
        if (success)
        {
            // A success response is assumed to hold a trainings dictionary with defense,
            // progression, attack, physic and edit entries; a missing key throws.
            var result_obj = data as Dictionary<string, System.Object>;
            var trainingsList = result_obj["trainings"] as Dictionary<string, System.Object>;

            var donation_training_value = System.Convert.ToInt32(trainingsList["defense"]);
            var online_training_value  = System.Convert.ToInt32(trainingsList["progression"]);
            var possession_training_value  = System.Convert.ToInt32(trainingsList["attack"]);
            var donation_scout_value  = System.Convert.ToInt32(trainingsList["physic"]);

            // The array order is defense, attack, progression, physic, which differs from the read
            // order above; widget i shows element i.
            trainingValues = new int[] { donation_training_value, possession_training_value, online_training_value, donation_scout_value };

            bool canEdit = (bool)trainingsList["edit"];
            if (!canEdit)
            {
                // The countdown and the notification delay both treat finish as milliseconds
                // remaining.
                trainingTimeRemaining = System.Convert.ToSingle(trainingsList["finish"]);

                // Started before the positive check, so with finish zero or less the loop is
                // skipped and the label switches straight to the train-your-team text.
                StartCoroutine(TrainingsTimeCountDown());

                if(trainingTimeRemaining > 0)
                {
                    System.TimeSpan timespan = System.TimeSpan.FromMilliseconds(trainingTimeRemaining);
                    var title = Localization.Instance.Get(TRAINING_LOCAL_PUSH_TITLE);
                    var message = Localization.Instance.Get(TRAINING_LOCAL_PUSH_MESSAGE);
                    // Example: 5,400,000 ms schedules the notification 5400 seconds ahead.
                    int seconds = System.Convert.ToInt32(timespan.TotalSeconds);
                    UTNotifications.Manager.Instance.ScheduleNotification(seconds, title, message, Consts.TRAINING_LOCAL_PUSH_ID);
                }
            }
            else
            {
                countdownLabel.text = Localization.Instance.Get(TRAIN_YOUR_TEAM_KEY, Localization.StringModifier.TO_UPPER);  
            }
            ShowStatisticsValues();

        }
        else
        {
            var error = data as Dictionary<string, System.Object>;
            ErrorHandler.Instance.ServerError(0, error);
        }
    }

    void ShowStatisticsValues()
    {
        for (int i = 0; i < statisticsList.Length; i++)
        {
            // Needs at most four widgets, since trainingValues is built with four entries; a fifth
            // widget would index past the array.
            statisticsList[i].SetStatisticValues(trainingValues[i], 300);
        }
    }

    IEnumerator TrainingsTimeCountDown()
    {
        while (trainingTimeRemaining > 0)
        {
            timeSpan = System.TimeSpan.FromMilliseconds(trainingTimeRemaining);
            // TimeSpan.Hours is only the hour component, so 90,061,000 ms (1 day, 1 h, 1 min, 1 s)
            // reads 01:01:01.
            setTrainingCountdownText = localizedRestart+" " + string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            countdownLabel.text = setTrainingCountdownText;

            yield return new WaitForSeconds(1f);
            trainingTimeRemaining -= 1000;
        }

        // When the countdown ends, the label goes back to the prompt used for the editable state.
        countdownLabel.text =Localization.Instance.Get(TRAIN_YOUR_TEAM_KEY, Localization.StringModifier.TO_UPPER);  
    }
}
