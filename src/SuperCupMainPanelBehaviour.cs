/*
 * Shows the panel for the next cup before it starts. When the remaining time is positive, the
 * enrollment widgets follow the account's enrollment flag, and a coroutine rewrites a
 * days/hours/minutes countdown label once a second, measured against a stopwatch that Show
 * creates. When the remaining time is zero or less, a preparing message replaces the countdown.
 * Enrolling sends a backend request whose success callback updates the account's credits and
 * enrollment flag and raises OnUserEnrolled. OnCountDownEnded fires once the stopwatch passes the
 * remaining time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class SuperCupMainPanelBehaviour : MonoBehaviour
{
	[SerializeField] private Text finishLabel = null;
    [SerializeField] private GameObject enrollButton = null;
    [SerializeField] private GameObject enrolledMessage = null;
	[SerializeField] private GameObject preparingMessage = null;
	[SerializeField] private GameObject nextCupMessage = null;
    [SerializeField] private Text costLabel = null;
    [SerializeField] private GameObject costText = null;
    [SerializeField] private GameObject creditsIcon = null;
    /// <summary>
    /// Remaining time in milliseconds, since Countdown compares it with the stopwatch's
    /// ElapsedMilliseconds.
    /// </summary>
    private double remainingTime;
    private string countdownText;
    private TimeSpan timeSpan;
    /// <summary>
    /// Measures wall-clock time from Show, so the countdown is not affected by Unity's time scale.
    /// </summary>
    private Stopwatch timer;
	public event Action OnUserEnrolled;
	public event Action OnCountDownEnded;
	public void Show(double remainingTime, int cost) 
	{
		this.gameObject.SetActive(true);
		if (remainingTime > 0) 
		{
			costLabel.text = cost.ToString();
			costLabel.enabled = !Account.Instance.IsEnrolledInSuperCup;
			creditsIcon.SetActive(!Account.Instance.IsEnrolledInSuperCup);
        	costText.SetActive(!Account.Instance.IsEnrolledInSuperCup);
        	enrollButton.SetActive(!Account.Instance.IsEnrolledInSuperCup);
        	enrolledMessage.SetActive(Account.Instance.IsEnrolledInSuperCup);
			nextCupMessage.SetActive(true);
			preparingMessage.SetActive(false);
			this.remainingTime = remainingTime;
			timer = new Stopwatch();
			timer.Start();
			// The coroutine reads timer and remainingTime, so both must be set before it starts.
			StartCoroutine("Countdown");
		}
		else
		{
			// Cost label, credits icon and cost text are left in whatever state an earlier Show
			// set.
			enrollButton.SetActive(false);
        	enrolledMessage.SetActive(false);
			nextCupMessage.SetActive(false);
			finishLabel.enabled = false;
			preparingMessage.SetActive(true);
		}
	}
	public void Hide() 
	{
		this.gameObject.SetActive(false);
	}
	public void OnEnrollButton() 
	{
		BackendRequests.EnrollInCup((bool ok, object result) => 
		{ 
			if (ok) 
			{
				// On success the result must be a dictionary holding "credits", or the cast or
				// lookup throws.
				Dictionary<string, object> response = (Dictionary<string, object>)result;
				int newCreditsValue = Convert.ToInt32(response["credits"]);
				Account.Instance.Credits = newCreditsValue;
				Account.Instance.IsEnrolledInSuperCup = true;

				if(OnUserEnrolled != null)
					OnUserEnrolled();

				RewardsNotificationManager.Instance.RewardsConsecutionCheck(result);
			}
			else
			{
				Dictionary<string, object> response = result as Dictionary<string, object>;
				ErrorHandler.Instance.ServerError(0, response);
			}
		});
	}
	private IEnumerator Countdown()
	{
		// Only the first character of each localized unit word is kept, as a one-letter suffix.
		var days = Localization.Instance.Get("days_key")[0];
        var hours = Localization.Instance.Get("hours_key")[0];
        var minutes = Localization.Instance.Get("minutes_key")[0];
		// Ends once elapsed time exceeds remainingTime, so the final label shows the last whole
		// minutes rather than all zeros.
		while(timer.ElapsedMilliseconds <= remainingTime)
		{
			// Example: remainingTime 90,061,000 ms with 0 elapsed gives 1 day, 1 hour, 1 minute
			// and 1 second, shown as "01", " 01" and " 01" each followed by its unit letter; the
			// seconds are dropped.
			timeSpan = TimeSpan.FromMilliseconds(remainingTime - (double)timer.ElapsedMilliseconds);
            countdownText = string.Format("{0:D2}" +  days + " {1:D2}" + hours + " {2:D2}" + minutes, 
                timeSpan.Days, 
                timeSpan.Hours,
                timeSpan.Minutes);
			finishLabel.text = countdownText;
			yield return new WaitForSeconds(1);
		}
		StopCoroutine("Countdown");
		if(OnCountDownEnded != null)
			OnCountDownEnded();
	}
}
