/*
 * Fills the popup from one pending reward and instantiates a "Reward" prefab from Resources under
 * the grid for each of its rewards, after clearing those of the previous one. Awake hides it until
 * Show is called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one pending reward: its title, subtitle, message, icon and the rewards it gives. The
/// accept button goes to RewardsNotificationManager.OnAccept, which hides it.
/// </summary>
public class RewardsPopupBehaviour : MonoBehaviour {
	private const string REWARD_PREFAB_NAME = "Reward";

	[SerializeField] private Text titleLabel;
	[SerializeField] private Text subtitleLabel;
	[SerializeField] private Text messageLabel;
	[SerializeField] private Image iconImage;
	[SerializeField] private Transform rewardsGrid;

	void Awake() {
		Hide();
	}

	public void Show(RewardsNotificationBase rewardsNotification) {
		ClearRewards();

		titleLabel.text = rewardsNotification.Title;
		subtitleLabel.text = rewardsNotification.Subtitle;
		messageLabel.text = rewardsNotification.Message;
		iconImage.sprite = rewardsNotification.Icon;

		for (int i = 0; i < rewardsNotification.Rewards.Count; i++) {
			// The prefab must carry a RewardItem. Scale and position are reset after parenting, so
			// each item starts at unit scale at the grid's origin.
			GameObject rewardObject = Instantiate(Resources.Load<GameObject>(REWARD_PREFAB_NAME));
			rewardObject.transform.SetParent(rewardsGrid);
			rewardObject.transform.localScale = Vector3.one;
			rewardObject.transform.localPosition = Vector3.zero;
			rewardObject.GetComponent<RewardItem>().SetReward(rewardsNotification.Rewards[i]);
		}

		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	private void ClearRewards() {
		for (int i = 0; i < rewardsGrid.childCount; i++) {
			// Unity destroys at the end of the frame, so childCount stays the same through the
			// loop.
			Destroy(rewardsGrid.GetChild(i).gameObject);
		}
	}
}
