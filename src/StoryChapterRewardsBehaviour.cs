/*
 * Runs a chapter reward panel: Show fills the lore text and card, stores a callback and activates
 * the panel; the prize button plays the reward animation, and the accept button hides the panel,
 * then calls the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryChapterRewardsBehaviour : MonoBehaviour 
{
	[SerializeField]
	private VisualCardPlayer playerReward = null;

	[SerializeField]
	private Animator chapterRewardAnimator = null;

	[SerializeField]
	private AnimationClip chapterRewardAnimation = null;

	[SerializeField]
	private Text loreMessageLabel = null;

	private System.Action onAccept;

	void Awake() {
		Hide ();
	}

	public void Show(PlayerCard card, string loreMessage, System.Action onAccept) {
		//Show the lore message.
		AudioManager.Instance.PlayOpenChapterReward();
		// The account name fills the lore string's only argument.
		loreMessageLabel.text = Localization.Instance.Get(loreMessage, new string[] { Account.Instance.Name });
		playerReward.ShowCard(card, false, false);
		this.onAccept = onAccept;
		gameObject.SetActive (true);
	}

	public void Hide() {
		gameObject.SetActive (false);
	}

	public void OnPrizeButton() {
		AudioManager.Instance.PlayClickedChapterGift();
		PlayRewardAnimation ();
	}

	public void OnAcceptButton() {
		AudioManager.Instance.PlayAccpetChapterGift();
		Hide ();
		// Needs a prior Show, since calling a null callback throws here.
		onAccept ();
	}

	private void PlayRewardAnimation() {
		string animationToPlay = chapterRewardAnimation.name;
		chapterRewardAnimator.Play (animationToPlay);
		AudioManager.Instance.PlayCardAnimation();
	}
}
