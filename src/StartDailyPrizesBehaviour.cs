/*
 * Shows the daily prize row and a countdown to the next gift. Awake switches every child day off,
 * and SetInfo reads a server response, lights the first numDays days, schedules a local
 * notification and starts a one-second countdown coroutine that raises OnCountDownFinish when it
 * reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using GameSparks.Core;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

public class StartDailyPrizesBehaviour : MonoBehaviour 
{
    private const string NEXT_GIFT = "proximo_en";
    private const string DAILY_LOCAL_PUSH_TITLE = "daily_local_push_title";
    private const string DAILY_LOCAL_PUSH_MESSAGE = "daily_local_push_message";

	[SerializeField] Text finishCountDown;
    DailyPrizeDayBehaviour[] daysArray;

    int currentDay;
    string nextGiftCountdownText;
    double nextGiftTimeRemaining;

    System.TimeSpan timeSpan;

    public event Action OnCountDownFinish;

    string localizedNextGift;

    void Awake()
    {
        // Day slots are taken in hierarchy order, so the order of the children decides which day
        // each index lights.
        daysArray = GetComponentsInChildren<DailyPrizeDayBehaviour>();
        for (int i = 0; i < daysArray.Length; i++)
        {
            daysArray[i].ToggleDay(false);
        }

        localizedNextGift = "<color=#FFC451FF>" + Localization.Instance.Get(NEXT_GIFT, Localization.StringModifier.TO_UPPER) + "</color>";
    }

	public void SetInfo(System.Object data)
    {
        // Expects a "state" dictionary holding numDays and a timeLeft value in milliseconds; any
        // other shape throws on the cast or the key lookup.
        Dictionary<string, System.Object> result_obj = (Dictionary<string, System.Object>)data;

        var info_obj = (Dictionary<string, System.Object>)result_obj["state"];


        var day = System.Convert.ToInt32(info_obj["numDays"]);

        nextGiftTimeRemaining = System.Convert.ToSingle(result_obj["timeLeft"]);
        if(nextGiftTimeRemaining > 0)
        {
            System.TimeSpan timespan = System.TimeSpan.FromMilliseconds(nextGiftTimeRemaining);
            var title = Localization.Instance.Get(DAILY_LOCAL_PUSH_TITLE);
            var message = Localization.Instance.Get(DAILY_LOCAL_PUSH_MESSAGE);
            int seconds = System.Convert.ToInt32(timespan.TotalSeconds);
            UTNotifications.Manager.Instance.ScheduleNotification(seconds, title, message, 0);
        }
        
        // With timeLeft zero or less, the coroutine skips its loop and fires OnCountDownFinish at
        // once.
        StartCoroutine(TrainingsTimeCountDown());
        SetCurrentDay(day);
	}

    void SetCurrentDay(int day)
    {
        currentDay = day;

        // day must not exceed the number of child slots, or the index runs past daysArray.
        for (int i = 0; i < currentDay; i++)
        {
            daysArray[i].ToggleDay(true);
        }
    }

    IEnumerator TrainingsTimeCountDown()
    {
        while (nextGiftTimeRemaining > 0)
        {
            timeSpan = System.TimeSpan.FromMilliseconds(nextGiftTimeRemaining);
            // Example: 3,725,000 ms becomes 01:02:05, placed after the coloured label.
            nextGiftCountdownText = localizedNextGift +" " + string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            finishCountDown.text = nextGiftCountdownText;

            yield return new WaitForSeconds(1f);
            // Takes a fixed 1000 ms off per wait rather than measuring the time that actually
            // passed.
            nextGiftTimeRemaining -= 1000;
        }

        if(OnCountDownFinish != null)
        {
            OnCountDownFinish();
        }
    }
}
