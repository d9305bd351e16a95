/*
 * A Unity screen for one story competition. Init finds the child match-day and classification
 * panels, feeds both the server's competition status, fills the labels and shows either the
 * end-trophy button or the play and reset buttons. Init must run before the tab, play, reset and
 * end-trophy handlers, because they use the panels and trophy data it stores. Reset and end-trophy
 * both call SetStoryProgress, stop the label from following match-day changes and pass the
 * returned "statusLegends" dictionary to onCompetitionReset subscribers. End-trophy first shows
 * reward popups and adds the trophy's rewards to the account.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class CompetitionBehaviourBase : MonoBehaviour
{
    /// <summary>
    /// Raised by OnCloseButton after the screen is hidden.
    /// </summary>
    public event Action onCompetitionClose;
    /// <summary>
    /// Receives the new competition status taken from the "statusLegends" entry of a successful
    /// SetStoryProgress reply.
    /// </summary>
    public event Action<Dictionary<string, object>> onCompetitionReset;
    /// <summary>
    /// Raised only inside Init while the tutorial is unfinished, with the match-day panel's rival
    /// cast to UserStory.
    /// </summary>
    public event Action<UserStory> onRivalFound;

    private const string MATCH_DAY_KEY              = "matchday_key";
    private const string RESET_WARNING_TITLE        = "reset_warning_title";
    private const string RESET_WARNING_MESSAGE      = "reset_warning_message";

    [SerializeField]
    private GameObject daysTabOn;
    [SerializeField]
    private GameObject daysTabOff;
    [SerializeField]
    private GameObject classificationTabOn;
    [SerializeField]
    private GameObject classificationTabOff;
    [SerializeField]
    private TMPro.TextMeshProUGUI trophyNameLabel;
    [SerializeField]
    private TMPro.TextMeshProUGUI matchDayLabel;
    [SerializeField]
    private TMPro.TextMeshProUGUI chapterNameLabel;
    [SerializeField]
    private GameObject endTrophyButton;
    [SerializeField]
    private GameObject playButton;
    [SerializeField]
    private GameObject resetButton;
    [SerializeField]
    private StoryChapterRewardsBehaviour chapterRewardsPopup;
    [SerializeField]
    private StoryTrophyRewardsBehaviour trophyRewardsPopup;
    [SerializeField]
    private Image cupImage;


    /// <summary>
    /// Found in Init among children, inactive ones included, and kept for later calls.
    /// </summary>
    private MatchDayBehaviourBase matchDayPanel;
    private ClassificationBehaviourBase classificationPanel;
    private bool isTrophyOver;
    private bool isTrophyWon;
    private StoryTrophyInfo currentTrophy;
    /// <summary>
    /// When non-null, ending the trophy shows the chapter rewards popup after the trophy rewards
    /// popup.
    /// </summary>
    private PlayerCard rewardPlayer;
    private string loreMessage;
    /// <summary>
    /// Stays -1 unless the trophy is a cup type; passed on to the trophy rewards popup.
    /// </summary>
    private int cupPhase;

    public void Init(StoryTrophyInfo trophyInfo, string chapterName, Dictionary<string, object> competitionStatus, bool isTrophyOver, bool isTrophyWon, PlayerCard rewardPlayer, int rewardPlayerLevel, string loreMessage)
    {
        // The lookup and the onMatchDayChanged subscription happen only on the first Init; later
        // calls reuse the stored panel.
        if (matchDayPanel == null)
        {
            this.matchDayPanel = GetComponentInChildren<MatchDayBehaviourBase>(true);
            this.matchDayPanel.onMatchDayChanged += this.OnMatchDayChanged;
        }


        if (classificationPanel == null)
        {
            this.classificationPanel = GetComponentInChildren<ClassificationBehaviourBase>(true);
        }

        // The sprite key is the enum name as a string, so a cup trophy looks up "cup"; a missing
        // key makes the Dictionary indexer throw.
        cupImage.sprite = CacheBehaviour.Instance.storyCupsDictionary.Dictionary[trophyInfo.Type.ToString()];
        
        this.currentTrophy = trophyInfo;

        this.matchDayPanel.Init(competitionStatus);
        // Runs after matchDayPanel.Init so UserRival reflects the status just passed in.
        if (!Account.Instance.IsTutorialFinished && onRivalFound != null)
        {
            onRivalFound((UserStory)this.matchDayPanel.UserRival);
        }

        this.classificationPanel.Init(competitionStatus);
        this.cupPhase = -1;
        if (trophyInfo.Type == StoryTrophyInfo.competition_type.cup || trophyInfo.Type == StoryTrophyInfo.competition_type.two_match_cup)
        {
            // Convert.ToInt32 accepts whatever boxed number or numeric string the status holds;
            // for cup types "lastPhase" must be present or the indexer throws.
            this.cupPhase = Convert.ToInt32(competitionStatus["lastPhase"]);
        }


        trophyNameLabel.text    = Localization.Instance.Get(currentTrophy.Name, Localization.StringModifier.TO_UPPER);
        // The current match day is given as the format argument of the localized text.
        matchDayLabel.text      = Localization.Instance.Get(MATCH_DAY_KEY, Localization.StringModifier.TO_UPPER, new string[] { this.matchDayPanel.CurrentMatchDay });
        chapterNameLabel.text   = Localization.Instance.Get(chapterName, Localization.StringModifier.TO_UPPER);


        this.isTrophyOver = isTrophyOver;
        this.isTrophyWon = isTrophyWon;

        // The end-trophy button is shown only when the play and reset buttons are hidden, and the
        // reverse.
        this.endTrophyButton.SetActive(this.isTrophyOver);
        this.resetButton.SetActive(!this.isTrophyOver);
        this.playButton.SetActive(!this.isTrophyOver);
    
        this.rewardPlayer = rewardPlayer;
        if (rewardPlayer != null)
        {
            // The level is applied to the card before any chapter rewards popup can display it.
            this.rewardPlayer.SetProgressValues(rewardPlayerLevel);
        }
        this.loreMessage = loreMessage;

        // Every Init leaves the classification tab selected.
        this.OnClassificationTabClicked();
    }
    private void OnMatchDayChanged(string currentDay)
    {
        // Keeps the header label in step when the match-day panel moves to another day.
        matchDayLabel.text = Localization.Instance.Get(MATCH_DAY_KEY, Localization.StringModifier.TO_UPPER, new string[] { currentDay });
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void OnDaysTabClicked()
    {
        // The on and off objects of each tab are toggled as opposite pairs.
        daysTabOn.SetActive(true);
        daysTabOff.SetActive(false);
        classificationTabOn.SetActive(false);
        classificationTabOff.SetActive(true);
        this.matchDayPanel.Show();
        this.classificationPanel.Hide();
    }
    public void OnClassificationTabClicked()
    {
        daysTabOn.SetActive(false);
        daysTabOff.SetActive(true);
        classificationTabOn.SetActive(true);
        classificationTabOff.SetActive(false);
        this.classificationPanel.Show();
        this.matchDayPanel.Hide();
    }
    public void OnCloseButton()
    {
        this.Hide();
        if (this.onCompetitionClose != null)
        {
            this.onCompetitionClose();
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void OnPlayButton()
    {
        GameInfoStore storyMatchInfo = new GameInfoStore();
        // The first callback stores the match info with the panel's rival and opens the pre-game
        // scene. The second sends the user to the start scene, or to the login scene while the
        // tutorial is unfinished.
        storyMatchInfo.FetchUserInfo(
            () =>
            {
                storyMatchInfo.SetRivalInfoStory((UserStory)matchDayPanel.UserRival);

                InfoStorageManager.Instance.StoredMatchInfo = storyMatchInfo;
                ScenesManagerBehaviour.Instance.GoToPreGameScene();
            },
            ()=>
            {
                if(Account.Instance.IsTutorialFinished)
                {
                    ScenesManagerBehaviour.Instance.GoToStartScene();
                }
                else
                {
                    ScenesManagerBehaviour.Instance.GoToLoginScene();
                }
                
            });
        
    }
    public void OnResetButtonClicked()
    {
        string title   = Localization.Instance.Get(RESET_WARNING_TITLE, Localization.StringModifier.TO_UPPER);
        string message = Localization.Instance.Get(RESET_WARNING_MESSAGE);
        // Only the confirm callback resets; the empty cancel callback leaves everything as it is.
        WarningPopupBehaviour.Instance.Show(title, message, WarningPopupBehaviour.warning_severity_t.warning, () => 
        {
            LoadingPopupBehaviour.Instance.Show(true);
            // Same call as in UnlockNexTrophy except for its second argument.
            BackendRequests.SetStoryProgress(true, false, (ok, result) =>
            {
                if (ok)
                {
                    Dictionary<string, object> resultDict = (Dictionary<string, object>)result;
                    Dictionary<string, object> competitionInfo = (Dictionary<string, object>)resultDict["statusLegends"];
                    // From here on the header label no longer follows match-day changes.
                    this.matchDayPanel.onMatchDayChanged -= this.OnMatchDayChanged;
                    if (onCompetitionReset != null)
                    {
                        this.onCompetitionReset(competitionInfo);
                    }
                }
                else
                {
                    // After the error is acknowledged, the user goes to the start scene, or to the
                    // login scene during the tutorial.
                    ErrorHandler.Instance.ServerError(0, null, () =>
                    {                                                            
                        if (Account.Instance.IsTutorialFinished)
                        {
                            ScenesManagerBehaviour.Instance.GoToStartScene();
                        }
                        else
                        {
                            ScenesManagerBehaviour.Instance.GoToLoginScene();
                        }

                    }, ErrorHandler.auth_type.none);
                }
            });
        }, 
        () => 
        {});
    }
    /// <summary>
    /// With a reward player the order is trophy popup, then chapter popup, then unlock; otherwise
    /// trophy popup, then unlock.
    /// </summary>
    public void OnEndTrophyButtonClicked()
    {
            AudioManager.Instance.PlayFinishTrophy();
            if (rewardPlayer != null)
            {
                this.ShowChapterRewards();
            }
            else
            {
                this.ShowTrophyRewards();
            }
    }
    private void ShowTrophyRewards()
    {
        // The unlock request is sent only after the popup's close callback runs.
        this.trophyRewardsPopup.Show(this.isTrophyWon, this.currentTrophy, this.cupPhase, () => { this.UnlockNexTrophy(); });
    }
    private void ShowChapterRewards()
    {
        this.trophyRewardsPopup.Show(this.isTrophyWon, this.currentTrophy, this.cupPhase, () => 
        {
            this.chapterRewardsPopup.Show(this.rewardPlayer, this.loreMessage, () => { this.UnlockNexTrophy(); });
        });
    }
    private void UnlockNexTrophy()
    {
        // The loading popup is hidden on failure, or before reward notifications are shown.
        LoadingPopupBehaviour.Instance.Show(false);
        BackendRequests.SetStoryProgress(true, true, (ok, result) =>
        {
            if (ok)
            {
                Dictionary<string, object> resultDict = (Dictionary<string, object>)result;
                Dictionary<string, object> competitionInfo = (Dictionary<string, object>)resultDict["statusLegends"];
                this.matchDayPanel.onMatchDayChanged -= this.OnMatchDayChanged;
                
                // The won or lost reward list is added to the local account so balances change
                // without another fetch.
                List<Reward> trophyRewards = this.isTrophyWon ? currentTrophy.WinRewards : currentTrophy.LoseRewards;
                this.RefreshResources(trophyRewards);

                // The reply must hold a "listreward" list or the cast or indexer throws.
                List<object> listReward = (List<object>)resultDict["listreward"];

                // Extra rewards are shown first and the reset event fires when their notifications
                // finish; with none it fires at once.
                if(listReward.Count > 0)
                {
                    LoadingPopupBehaviour.Instance.Hide(false);

                    RewardsNotificationManager.Instance.CheckForRewards(listReward, () =>
                    {
                        if (onCompetitionReset != null)
                        {
                            this.onCompetitionReset(competitionInfo);
                        }
                    });
                }
                else
                {
                    if (onCompetitionReset != null)
                    {
                        this.onCompetitionReset(competitionInfo);
                    }
                }
            }
            else
            {
                LoadingPopupBehaviour.Instance.Hide(false);
                ErrorHandler.Instance.ServerError(0, null, () =>
                {
                    // Unlike the reset failure path, this one always goes to the start scene.
                    ScenesManagerBehaviour.Instance.GoToStartScene();

                },ErrorHandler.auth_type.none);
            }
        });
    }
    /// <summary>
    /// For example, CREDITS 50 and TICKETS 2 add 50 credits and 2 tickets. Any envelope type only
    /// sets HasPackets, whatever its quantity. Other reward types change nothing here.
    /// </summary>
    private void RefreshResources(List<Reward> rewards)
    {
        foreach (Reward reward in rewards)
        {
            if (reward.Type == Reward.reward_t.CREDITS)
            {
                Account.Instance.Credits += reward.Quantity;
            }
            else if (reward.Type == Reward.reward_t.ENERGY_DRINKS)
            {
                Account.Instance.EnergyDrinks += reward.Quantity;
            }
            else if (reward.Type == Reward.reward_t.TICKETS)
            {
                Account.Instance.Tickets += reward.Quantity;
            }
            else if (reward.Type == Reward.reward_t.ENVELOPE_ADVANCED || reward.Type == Reward.reward_t.ENVELOPE_BASIC ||
                     reward.Type == Reward.reward_t.ENVELOPE_EQUIPMENT || reward.Type == Reward.reward_t.ENVELOPE_PREMIUM)
            {
                Account.Instance.HasPackets = true;
            }
        }
    }
}
