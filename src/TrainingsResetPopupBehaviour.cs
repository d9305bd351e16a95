/*
 * Shows a popup that plays a rewarded Unity Ads video on request and raises adSeen when playback
 * finishes or fails.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class TrainingsResetPopupBehaviour : MonoBehaviour
{
    public event Action adSeen;

    void Awake()
    {
        // The popup starts hidden until Show is called.
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnVideoButtonClicked()
    {
        ShowAd();
        // The popup hides right after the show request in both branches, so it closes before
        // OnShowAdDone is called.
        Hide();
    }

    void ShowAd()
    {
        if (Advertisement.isSupported && Advertisement.isInitialized && !Advertisement.isShowing)
        {
            var options = new ShowOptions { resultCallback = OnShowAdDone };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            PredefinedWarningPopups.Instance.NoVideosError();
        }
    }

    private void OnShowAdDone(ShowResult result)
    {
        switch (result)
        {
            // Failed raises adSeen just as Finished does, so only Skipped ends without notifying
            // subscribers.
            case ShowResult.Failed:
                if (adSeen != null)
                    adSeen();
                break;
            case ShowResult.Finished:
                if (adSeen != null)
                    adSeen();
                break;
            case ShowResult.Skipped:
                break;
        }
    }
}
