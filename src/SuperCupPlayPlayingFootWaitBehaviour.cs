/*
 * Runs the same countdown as the play panel and also toggles a waiting-for-next-game text; Show
 * sets the time in milliseconds and whether that text is visible, and OnCountDownEnded fires once
 * when the time reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SuperCupPlayPlayingFootWaitBehaviour : MonoBehaviour {

    [SerializeField]
    private GameObject waitingForNextGameText;

    [SerializeField]
    private Text remainingTimeLabel;

    private string countdownText;

    private double remainingTime;

    private TimeSpan timeSpan;

    private bool countDownEnded;

    public event Action OnCountDownEnded;

    void Awake()
    {
        Hide();
    }

    void Update()
    {
        // Clamps at zero and raises the event once. countDownEnded is reset by Show.
        if (remainingTime <= 0)
        {
            remainingTime = 0;
            if (!countDownEnded)
            {
                countDownEnded = true;
                if (OnCountDownEnded != null)
                {
                    OnCountDownEnded();
                }
            }
        }

        // The milliseconds are split into days, hours and minutes; for example, 3,600,000 ms gives
        // 0 days, 01 hours and 00 minutes, each followed by the first character of the localized
        // unit name.
        timeSpan = TimeSpan.FromMilliseconds(remainingTime);
        var dd_chr = Localization.Instance.Get("days_key")[0];
        var hh_chr = Localization.Instance.Get("hours_key")[0];
        var mm_chr = Localization.Instance.Get("minutes_key")[0];
        countdownText = string.Format("{0:D1}" + dd_chr + " {1:D2}" + hh_chr + " {2:D2}" + mm_chr, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);

        remainingTimeLabel.text = countdownText;
        // Time.deltaTime is in seconds, so it is multiplied by 1000 to match the millisecond
        // countdown.
        remainingTime -= Time.deltaTime * 1000f;
    }

    public void Show(double remainingTime, bool waitingForNextRound)
    {
        this.remainingTime = remainingTime;
        countDownEnded = false;

        // The text is shown only when the caller passes true, which the parent panel does for an
        // unplayed round the user is not playing.
        waitingForNextGameText.SetActive(waitingForNextRound);

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
