/*
 * Shows the end-of-trophy reward popup. Show picks the win or consolation rewards, rebuilds the
 * reward grid from a Resources prefab and stores the accept callback. OnAcceptClicked either
 * finishes straight away or, for a won trophy with lore, first opens the special info panel. That
 * panel's accept button then invokes the callback and hides the popup.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryTrophyRewardsBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject titleWin;
    [SerializeField]
    private GameObject titleLose;
    [SerializeField]
    private TextMeshProUGUI trophyTitle;
    [SerializeField]
    private Transform rewardsGrid;
    [SerializeField]
    private Image image;
    [SerializeField]
    private GameObject specialTrophyInfo;
    [SerializeField]
    private Text specialTrophyInfoLabel;

    private const string REWARD_PREFAB_NAME = "Reward";
    private Action onAccept;
    private bool hasSpecialInfo;
    private bool hasWon;
    private string specialTrophyMessage;

    private void Awake()
    {
        // The popup starts hidden until Show is called.
        Hide();
    }

    public void Show(bool hasWon, StoryTrophyInfo trophyInfo, int cupPhase, Action onAccept)
    {
        AudioManager.Instance.PlayOpenTrophyReward();
        ClearRewards();
        this.gameObject.SetActive(true);
        this.hasWon = hasWon;
        titleWin.SetActive(hasWon);
        titleLose.SetActive(!hasWon);
        trophyTitle.text = Localization.Instance.Get(trophyInfo.Name);
        List<Reward> rewardList = hasWon ? trophyInfo.WinRewards : trophyInfo.LoseRewards;
        SetRewards(rewardList, cupPhase, hasWon);
        // The trophy image is looked up by the competition type name.
        image.sprite = CacheBehaviour.Instance.storyCupsDictionary.Dictionary[trophyInfo.Type.ToString()];
        hasSpecialInfo = trophyInfo.HasSpecialInfo;
        if(hasSpecialInfo)
        {
            specialTrophyMessage = Localization.Instance.Get(trophyInfo.SpecialInfoMessage);
        }
        this.onAccept = onAccept;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        specialTrophyInfo.SetActive(false);
    }

    public void OnSpecialAcceptClicked()
    {
        if(hasSpecialInfo && hasWon)
        {
            onAccept?.Invoke();
            Hide();
        }
    }

    public void OnAcceptClicked()
    {
        AudioManager.Instance.PlayAcceptTrophyReward();
        // Lost trophies skip the lore panel even when a message exists.
        if (!hasSpecialInfo || ((hasSpecialInfo && !hasWon)))
        {
            onAccept?.Invoke();
            Hide();
        }
        else
        {
            specialTrophyInfoLabel.text = specialTrophyMessage;
            specialTrophyInfo.SetActive(true);
        }
    }

    public void OnCloseClicked()
    {
        Hide();
    }

    private void ClearRewards()
    {
        int numChildren = rewardsGrid.childCount;
        for (int i = 0; i < numChildren; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay valid throughout the loop.
            Destroy(rewardsGrid.GetChild(i).gameObject);
        }
    }

    private void SetRewards(List<Reward> rewardList, int cupPhase, bool hasWon)
    {
        for (int i = 0; i < rewardList.Count; i++)
        {
            Reward reward = rewardList[i];
            // Consolation amounts scale with how far the cup went: MaxQuantity 10 gives round(10 /
            // 3) = 3 per phase, so phase 2 grants 6. A cupPhase of -1 keeps the reward's own
            // quantity, and wins are never scaled.
            if (!hasWon && cupPhase != -1)
            {
                float multiplier = (float)reward.MaxQuantity / 3f;
                int mult = Mathf.RoundToInt(multiplier);
                int rewardLoseReceived = mult * (cupPhase);
                reward.Quantity = rewardLoseReceived;
            }
            GameObject rewardPrefab = Resources.Load<GameObject>(REWARD_PREFAB_NAME);
            GameObject rewardInstance = Instantiate(rewardPrefab);
            // Scale and position are reset after parenting so each reward sits cleanly in the
            // grid.
            rewardInstance.transform.SetParent(rewardsGrid);
            rewardInstance.transform.localScale = Vector3.one;
            rewardInstance.transform.localPosition = Vector3.zero;
            RewardItem rewardItem = rewardInstance.GetComponent<RewardItem>();
            rewardItem.SetReward(reward);
        }
    }
}
