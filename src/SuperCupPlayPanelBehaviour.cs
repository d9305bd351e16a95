/*
 * Builds the panel shown while a cup is running or has ended, from a competition status
 * dictionary. A non-empty rewards list marks the cup as over, and the first reward's phase picks
 * the win or the lose foot; otherwise the playing foot is shown. Match-day and classification
 * subpanels are initialised in every case, the round title is set, and the classification tab is
 * selected. A reward not yet consumed opens the matching prizes popup, whose callback asks the
 * backend to mark the reward consumed. Countdown-end events from all three feet are subscribed in
 * Awake, removed in OnDestroy, and forwarded as OnPlayCountDownEnded.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SuperCupPlayPanelBehaviour : MonoBehaviour 
{
    private const string ROUND_LABEL_PREFIX = "supercup_round_";
    
    private const string SUPERCUP_FINISHED = "supercup_finished";

    [SerializeField] private SuperCupMatchDayBehaviour matchDayPanel = null;
    [SerializeField] private SuperCupClassificationBehaviour classificationPanel = null;
    [SerializeField] private TextMeshProUGUI roundLabel = null;
    [SerializeField] private GameObject daysTabOn = null;
    [SerializeField] private GameObject daysTabOff = null;
    [SerializeField] private GameObject classificationTabOn = null;
    [SerializeField] private GameObject classificationTabOff = null;
    [SerializeField] private SuperCupPlayPanelPlayingFootBehaviour playingFoot = null;
    [SerializeField] private SuperCupPlayPanelEndedFootBehaviour winFoot = null;
    [SerializeField] private SuperCupPlayPanelEndedFootBehaviour loseFoot = null;
    [SerializeField] private SuperCupPrizesPopup rewardsPopupWin = null;
    [SerializeField] private SuperCupPrizesPopup rewardsPopupLose = null;

    private bool isCupOver;
    /// <summary>
    /// Assigned only when the cup is over, so a later Show for a running cup keeps the previous
    /// value.
    /// </summary>
    private bool isCupLost;

    public event Action OnPlayCountDownEnded;

    private void Awake() 
    {
        playingFoot.OnPlayPlayingCountDownEnded += OnCountDownEnded;
        winFoot.OnCountDownEnded += OnCountDownEnded;
        loseFoot.OnCountDownEnded += OnCountDownEnded;
    }

    private void OnDestroy() 
    {
        playingFoot.OnPlayPlayingCountDownEnded -= OnCountDownEnded;
        winFoot.OnCountDownEnded -= OnCountDownEnded;
        loseFoot.OnCountDownEnded -= OnCountDownEnded;
    }

    public void Show(Dictionary<string, object> competitionStatus, Dictionary<string, object> roundInfo, int cost) 
    {
		// All feet are hidden first so that only the one chosen below is visible after repeated
		// Show calls.
		playingFoot.Hide();
		winFoot.Hide();
		loseFoot.Hide();
        // The key must be present, because the Dictionary indexer throws on a missing key; a null
        // or non-list value counts as no rewards.
        bool containsReward =
            competitionStatus["rewards"] != null &&
            competitionStatus["rewards"].GetType() == typeof(List<object>);

        List<object> superCupRewards = null;

        if (containsReward)
        {
            superCupRewards = (List<object>)competitionStatus["rewards"];
        }

        int visibleRound = Convert.ToInt32(competitionStatus["actualPhasePlayed"]);

        // An empty rewards list still counts as a running cup.
        isCupOver = superCupRewards != null && superCupRewards.Count > 0;

        if (!isCupOver)
        {
            playingFoot.Show(roundInfo);
        }
        else
        {
            // Only the first reward entry is read.
            Dictionary<string, object> superCupReward = (Dictionary<string, object>)superCupRewards[0];
            int phase = Convert.ToInt32(superCupReward["phase"]);
            // Phase 0 counts as a win and any other value as a loss; for example, phase 0 shows
            // winFoot and phase 3 shows loseFoot.
            isCupLost = phase != 0;
            // Passed to the foot as its countdown in milliseconds.
            double timeToEnd = Convert.ToDouble(competitionStatus["timeToEnd"]);

            if (isCupLost)
            {
				loseFoot.Show(timeToEnd, cost);
            }
            else
            {
				winFoot.Show(timeToEnd, cost);
            }

            // Must be a boxed bool, or the cast throws.
            bool consumed = (bool)superCupReward["consume"];
            Dictionary<string, object> idRewardObject = (Dictionary<string, object>)superCupReward["_id"];
            // The reward id is the string under "$oid" in the nested "_id" object, and it is what
            // the consume request sends.
            string idReward = (string)idRewardObject["$oid"];

            // Reward data and the popup are read only for unconsumed rewards.
            if (!consumed)
            {
                Dictionary<string, object> reward = (Dictionary<string, object>)superCupReward["reward"];
                Dictionary<string, object> envelope = (Dictionary<string, object>)reward["envelope"];
                int quantity = Convert.ToInt32(envelope["quantity"]);
                Packet rewardPacket = new Packet(envelope);
                if (isCupLost)
                {
                    // The consume request is sent only when the popup invokes this callback; on
                    // success the account is flagged as having packets.
                    rewardsPopupLose.Show(rewardPacket, quantity, () => 
                        BackendRequests.ConsumeRewarsdNotification(idReward, (bool ok, object result) => 
                            {
                                if (ok) Account.Instance.HasPackets = true;
                                else
                                {
                                    Dictionary<string, object> response = result as Dictionary<string, object>;
                                    ErrorHandler.Instance.ServerError(0, response);
                                }
                            }
                            ));
                }
                else
                {
                    rewardsPopupWin.Show(rewardPacket, quantity, () =>
                        BackendRequests.ConsumeRewarsdNotification(idReward, (bool ok, object result) =>
                            {
                                if (ok) Account.Instance.HasPackets = true;
                                else
                                {
                                    Dictionary<string, object> response = result as Dictionary<string, object>;
                                    ErrorHandler.Instance.ServerError(0, response);
                                }
                            }
                        ));
                }                
            }
        }
        // Runs whatever the cup state, so both tabs always have data.
        matchDayPanel.Init(competitionStatus);
        classificationPanel.Init(competitionStatus);
        string roundText = ROUND_LABEL_PREFIX + visibleRound;
        // Round 0 shows the finished text; for example, round 2 looks up the key
        // "supercup_round_2".
        roundLabel.text = visibleRound != 0 ? Localization.Instance.Get(roundText) : Localization.Instance.Get(SUPERCUP_FINISHED);
        // Classification is the default tab each time the panel is shown.
        OnClassificationTabClicked();
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each tab method switches the on and off graphics of both tabs as a pair and shows one
    /// subpanel.
    /// </summary>
    public void OnDaysTabClicked() 
    {
		daysTabOn.SetActive(true);
		daysTabOff.SetActive(false);
		classificationTabOn.SetActive(false);
		classificationTabOff.SetActive(true);
        matchDayPanel.Show();
		classificationPanel.Hide();
    }

    public void OnClassificationTabClicked() 
    {
		daysTabOn.SetActive(false);
		daysTabOff.SetActive(true);
		classificationTabOn.SetActive(true);
		classificationTabOff.SetActive(false);
        classificationPanel.Show();
		matchDayPanel.Hide();
    }

    public void Hide() 
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Relays an end event from any of the three feet.
    /// </summary>
    private void OnCountDownEnded()
    {
        if (OnPlayCountDownEnded != null)
            OnPlayCountDownEnded();
    }
}
