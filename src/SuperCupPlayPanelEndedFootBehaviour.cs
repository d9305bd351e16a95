/*
 * Foot shown after a cup has ended. It counts a remaining time in milliseconds down every frame,
 * renders it as days, hours and minutes, and raises OnCountDownEnded once when it reaches zero.
 * While the account is not enrolled, it offers enrollment for the next cup with its cost. A
 * successful enrollment hides the button, the cost label and the credits icon directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SuperCupPlayPanelEndedFootBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject enrollButton = null;
    [SerializeField]
    private Text countDownLabel = null;
    [SerializeField]
    private Text costLabel = null;
    [SerializeField]
    private GameObject creditsIcon = null;

    private string countdownText;
    private double remainingTime;
    private TimeSpan timeSpan;
    /// <summary>
    /// Set when the event fires and reset by Show, so the event fires at most once per Show.
    /// </summary>
    private bool countDownEnded;

    public event Action OnCountDownEnded;

    private void Awake()
    {
        // Starts hidden until Show activates it.
        Hide();
    }

    private void Update()
    {
        if (gameObject.activeSelf && remainingTime <= 0)
        {
            // Clamped so the label reads zero; the subtraction below makes the value negative
            // again, and the next frame clamps it once more.
            remainingTime = 0;
            if (!countDownEnded)
            {
                countDownEnded = true;
                if (OnCountDownEnded != null)
                    OnCountDownEnded();
            }            
        }

        timeSpan = TimeSpan.FromMilliseconds(remainingTime);

        // Only the first character of each localized unit word is used as the suffix.
        var days = Localization.Instance.Get("days_key")[0];
        var hours = Localization.Instance.Get("hours_key")[0];
        var minutes = Localization.Instance.Get("minutes_key")[0];

        // Days use one digit and hours and minutes use two; for example, 2 days, 3 hours and 5
        // minutes become "2", " 03" and " 05", each followed by its unit letter.
        countdownText = string.Format("{0:D1}" + days + " {1:D2}" + hours + " {2:D2}" + minutes,
            timeSpan.Days,
            timeSpan.Hours,
            timeSpan.Minutes);

        countDownLabel.text = countdownText;

        // Converts the frame's scaled seconds into milliseconds; at 0.016 s per frame, 16 ms is
        // subtracted.
        remainingTime -= Time.deltaTime * 1000;
    }

    public void Show(double remainingTime, int cost)
    {        
        enrollButton.SetActive(!Account.Instance.IsEnrolledInSuperCup);
        costLabel.text = cost.ToString();
        costLabel.enabled = !Account.Instance.IsEnrolledInSuperCup;
        creditsIcon.SetActive(!Account.Instance.IsEnrolledInSuperCup);
        // Resetting the time and the flag here restarts the countdown on each Show.
        this.remainingTime = remainingTime;
        countDownEnded = false;
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void OnEnrollClicked()
    {
        BackendRequests.EnrollInCup((bool ok, object result) =>
        {
            if (ok)
            {
                Dictionary<string, object> response = (Dictionary<string, object>)result;
                int newCreditsValue = Convert.ToInt32(response["credits"]);
                Account.Instance.Credits = newCreditsValue;
                Account.Instance.IsEnrolledInSuperCup = true;
                // The enrollment flag is now true, so these lines hide the button, the cost label
                // and the credits icon.
                enrollButton.SetActive(!Account.Instance.IsEnrolledInSuperCup);
                costLabel.enabled = !Account.Instance.IsEnrolledInSuperCup;
                creditsIcon.SetActive(!Account.Instance.IsEnrolledInSuperCup);

                RewardsNotificationManager.Instance.RewardsConsecutionCheck(result);
            }
            else
            {
                Dictionary<string, object> response = result as Dictionary<string, object>;
                ErrorHandler.Instance.ServerError(0, response);
            }
        });
    }
}
