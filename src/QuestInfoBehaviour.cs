/*
 * Fills a quest card from a QuestInfo and lets the player claim its rewards. Init activates the
 * card, hides every child reward slot, then fills the labels, image, progress bar and one slot per
 * reward, and shows the claim panel only when the quest is achieved. A claim click plays
 * particles, and after their duration RedimeRewards asks the backend for rewards. On success it
 * writes the returned totals into Account, raises OnQuestAchieved with the quest id and
 * deactivates the card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfoBehaviour : MonoBehaviour
{
	[SerializeField]
	private Text titleLabel;
	[SerializeField]
	private Text descriptionLabel;
	[SerializeField]
	private Image questImage;
	[SerializeField]
	private Text progressLabel;
	[SerializeField]
	private Text maxValueLabel;
	[SerializeField]
	private Image progressBarFill;
	[SerializeField]
	private GameObject redimePanel;
	[SerializeField]
	private ParticleSystem redimeParticles;
	private QuestRewardBehaviour[] questRewards;
	private string id;

	public string Id { get { return id; } }

	public event Action<string> OnQuestAchieved;

	public void Init(QuestInfo questInfo)
	{
		gameObject.SetActive(true);

		// Hiding all slots first keeps slots beyond this quest's reward count hidden.
		questRewards = GetComponentsInChildren<QuestRewardBehaviour>();
		for (int i = 0; i < questRewards.Length; i++)
		{
			questRewards[i].Hide();
		}

		id = questInfo.Id;
		titleLabel.text = Localization.Instance.Get(questInfo.Title);
		descriptionLabel.text = Localization.Instance.Get(questInfo.Description, questInfo.MaxValue.ToString());
		questImage.sprite = CacheBehaviour.Instance.questsSpriteDictionary.Dictionary[questInfo.SpriteName];
		progressLabel.text = questInfo.Progress.ToString();
		maxValueLabel.text = questInfo.MaxValue.ToString();

		// Float division, so progress 3 of max 10 gives 0.3 instead of integer 0.
		float amount = (float)questInfo.Progress / (float)questInfo.MaxValue;
		progressBarFill.fillAmount = amount;

		// Requires no more rewards than child reward slots.
		for (int i = 0; i < questInfo.Rewards.Count; i++)
		{
			questRewards[i].ShowReward(questInfo.Rewards[i]);
		}

		redimePanel.SetActive(questInfo.IsAchieved);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnRedimeClicked()
	{
		redimeParticles.Play();
		// The string-named delay holds the backend request until the particle effect ends.
		Invoke("RedimeRewards", redimeParticles.duration);
	}

	private void RedimeRewards()
	{
		BackendRequests.GetQuestRewards(Id,
		(ok, result) =>
		{
			if (ok)
			{
				AudioManager.Instance.PlayAcceptQuest();

				var rewards = (Dictionary<string, object>)result;
				var cardCredits = Convert.ToInt32(rewards["cardCredits"]);
				var credits = Convert.ToInt32(rewards["credits"]);
				var energyDrinks = Convert.ToInt32(rewards["energyDrinks"]);
				var tickets = Convert.ToInt32(rewards["tickets"]);
				var hasPackets = (bool)rewards["hasPackets"];

				// Returned values replace the account fields outright rather than adding to them.
				Account.Instance.CardCredits = cardCredits;
				Account.Instance.Credits = credits;
				Account.Instance.EnergyDrinks = energyDrinks;
				Account.Instance.Tickets = tickets;
				Account.Instance.HasPackets = hasPackets;

				if (OnQuestAchieved != null)
				{
					OnQuestAchieved(Id);
				}

				gameObject.SetActive(false);
			}
		});
	}
}
