/*
 * Drives the start screen. On Start it chains a news check, the fidelization request and the
 * rewards-notification request, then hands the fidelization data to the daily prizes popup and
 * panel and queues the rewards, guest and offer popups in callbacks. It also listens for the end
 * of the panel's countdown, then refetches the fidelization data and refreshes both views.
 */
using System;
using System.Collections.Generic;

using GameSparks.Core;
using GameSparks.Api.Messages;

using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

public class StartSceneBehaviour : MonoBehaviour 
{
    private const int TUTORIAL_INIT = 0;
    [SerializeField] private NewsPopupBehaviour newsPopup;
    [SerializeField] private StartDailyPrizesBehaviour startDailyPrizes;

    private const string GUEST_WARNING_TITLE = "guest_warning_title";
    private const string GUEST_WARNING_MSG = "guest_warning_msg";

    [SerializeField] private TutorialManager tutorial;

    void Awake()
    {
        // The handler is added in Awake and removed in OnDestroy, so the panel does not keep a
        // handler on a destroyed scene object.
        startDailyPrizes.OnCountDownFinish += OnDailyPrizeCountDownFinish;
    }

    void Start()
    {


        newsPopup.CheckNews(() =>
        {
            // The fidelization request starts only after CheckNews invokes its callback, and the
            // rewards request starts only after fidelization succeeds.
            BackendRequests.GetFidelization(((bool ok, object data) =>
            {
                if (ok)
                {

                    BackendRequests.GetRewardsNotifications((ok2, data2) =>
                    {
                        if (ok2)
                        {
                            var result_obj = (Dictionary<string, System.Object>)data2;
                            List<System.Object> rewardsList = (List<System.Object>)result_obj["rewards"];

                            // Every outcome of the chain hides the loading popup, so the screen is
                            // not left blocked on either success or error.
                            LoadingPopupBehaviour.Instance.Hide(false);
                            DailyPrizesPopupBehaviour.Instance.CheckDailyPrizes(data, () =>
                            {
                                RewardsNotificationManager.Instance.CheckForRewards(rewardsList, () =>
                                {
                                    // Guests get a severe warning whose first callback opens
                                    // ConfigSceneBehaviour; the offer check below runs right after
                                    // Show is called, not after the warning closes.
                                    if (Account.Instance.IsGuest)
                                    {
                                        WarningPopupBehaviour.Instance.Show(Localization.Instance.Get(GUEST_WARNING_TITLE, Localization.StringModifier.TO_UPPER), Localization.Instance.Get(GUEST_WARNING_MSG),
                                        WarningPopupBehaviour.warning_severity_t.severe_warning, () =>
                                        {
                                            ConfigSceneBehaviour.Instance.Show();
                                        }, () =>
                                        {
                                            // No callback, is just a warning.
                                        });
                                    }
                                    OffersPopupBehaviour.Instance.CheckOfferPopup();
                                });
                            });
                            // Called right after CheckDailyPrizes is invoked rather than inside
                            // its callback, so the panel does not wait for the popup chain.
                            startDailyPrizes.SetInfo(data);
                        }
                        else
                        {
                            LoadingPopupBehaviour.Instance.Hide(false);
                            var error = data2 as Dictionary<string, System.Object>;
                            // Failures go to the error handler with code 0; the as cast yields
                            // null when the data is not a dictionary.
                            ErrorHandler.Instance.ServerError(0, error);
                        }
                    });
				}
				else
				{
					LoadingPopupBehaviour.Instance.Hide(false);
					var error = data as Dictionary<string, System.Object>;
					ErrorHandler.Instance.ServerError(0, error);
				}
			}));            
        });
	}

    void OnDestroy()
    {
        if(LevelUpQueueBehaviour.Instance != null)
        {
            LevelUpQueueBehaviour.Instance.Stop();
        }

        startDailyPrizes.OnCountDownFinish -= OnDailyPrizeCountDownFinish;
    }

    public void ShowTutorialOnDemand()
    {
        tutorial.ShowTutorialOnDemand(TUTORIAL_INIT);
    }

    void OnDailyPrizeCountDownFinish()
    {
        // Runs once the panel countdown ends and feeds the same response to both the popup and the
        // panel, so SetInfo restarts the countdown from the new timeLeft.
        BackendRequests.GetFidelization(((bool ok, System.Object data) =>
        {
            DailyPrizesPopupBehaviour.Instance.CheckDailyPrizes(data);
            startDailyPrizes.SetInfo(data);
        }));
    }

    public void GoToManager()
    {
        ScenesManagerBehaviour.Instance.GoToManagerScene();
    }
}
