/*
 * Counts down a time in milliseconds every frame, shows it as days, hours and minutes, and raises
 * OnCountDownEnded once when it reaches zero; Show starts a new countdown and rearms the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SuperCupPlayPlayingFootPlayBehaviour : MonoBehaviour {

    [SerializeField]
    private Text remainingTimeLabel;

    private string countdownText;

    private double remainingTime;

    private TimeSpan timeSpan;

    private bool countDownEnded;

    public event Action OnCountDownEnded;

    void Awake()
    {
        // Starts hidden until Show is called.
        Hide();
    }

    void Update()
    {
        // countDownEnded is reset in Show, so the event fires at most once per countdown.
        if (gameObject.activeSelf && remainingTime <= 0)
        {
            // Clamping holds the label at zero once the time runs out.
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

        // Example: 90,061,000 ms is 1 day, 1 hour, 1 minute and 1 second, shown as 1, 01 and 01,
        // each followed by the first character of the localized unit string; seconds are not
        // shown.
        timeSpan = TimeSpan.FromMilliseconds(remainingTime);
        var dd_chr = Localization.Instance.Get("days_key")[0];
        var hh_chr = Localization.Instance.Get("hours_key")[0];
        var mm_chr = Localization.Instance.Get("minutes_key")[0];
        countdownText = string.Format("{0:D1}" + dd_chr + " {1:D2}" + hh_chr + " {2:D2}" + mm_chr, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);

        remainingTimeLabel.text = countdownText;
        // The time is reduced after drawing, so the first frame shows the full time given to Show.
        remainingTime -= Time.deltaTime * 1000f;
    }

    public void Show(double remainingTime)
    {
        this.remainingTime = remainingTime;
        countDownEnded = false;

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
