/*
 * Shows the post-match rewards panel. Show first hides the three optional reward rows through
 * Init, then fills credits, XP, level and progress. It looks up the stadium card from stored match
 * info and turns rows back on according to the competition. The remaining public methods play
 * sounds and raise OnRewardsAnimationFinished.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;

public class PostGameRewardsBehaviour : MonoBehaviour
{
	[SerializeField] private Text stadiumName;
	[SerializeField] private Text stadiumCapacity;

	[SerializeField] private GameObject rewardCreditsGO;
	[SerializeField] private Text rewardCredits;

	[SerializeField] private Text rewardXp;
	[SerializeField] private Text level;
	[SerializeField] private Image xpProgress;


	[SerializeField] private GameObject rankingPointsGO;
	[SerializeField] private Text rankingPointsLbl;

	[SerializeField] private GameObject friendlyPointsGO;
	[SerializeField] private Text friendlyPointsLbl;

	public event Action OnRewardsAnimationFinished;
	
	public void Show(int credits, int xp, int points, int stadium, Enums.Competition_t competition)
	{
		// Init must run before the switch, which only turns rows on. Without it, rows shown for an
		// earlier competition would stay visible.
		Init();
		
		// For example, 150 credits displays as "+150".
		rewardCredits.text = "+" + credits;
		
		rewardXp.text = "+" + xp;
		
		level.text = Account.Instance.Level.ToString();
		xpProgress.fillAmount = Account.Instance.XpProgress;
		
		// The card key is "s" followed by the stored stadium number, for example stadium 3 gives
		// "s3".
		string stadiumIdx = "s" + InfoStorageManager.Instance.StoredMatchInfo.Stadium;
		StadiumCard sCard = CacheBehaviour.Instance.GetStadiumCard(stadiumIdx);
		stadiumName.text = sCard.Name;
		stadiumCapacity.text = sCard.Capacity.ToString() + " " + Localization.Instance.Get("spectators", Localization.StringModifier.TO_UPPER);
		
		// Competitions with no case here leave all three rows hidden. FRIEND shows the stored
		// prize points rather than the points argument, and it shows no credits row.
		switch (competition)
		{
			case (Enums.Competition_t.RANKING):
				rankingPointsGO.SetActive(true);
				rewardCreditsGO.SetActive(true);
				rankingPointsLbl.text = "+" + points;
				break;
			case (Enums.Competition_t.STORY):
				rewardCreditsGO.SetActive(true);
				break;
			case (Enums.Competition_t.FRIEND):
				friendlyPointsGO.SetActive(true);
				friendlyPointsLbl.text = "+" + InfoStorageManager.Instance.StoredMatchInfo.PrizePoints.ToString();
				break;
			case (Enums.Competition_t.SUPERCUP):
				rewardCreditsGO.SetActive(true);				
				break;
		}
		
		this.gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void OnXPEarnedAnimationIn()
	{
		AudioManager.Instance.PlayXPEarned();
	}

	public void OnRewardsAnimationIn()
	{
		AudioManager.Instance.PlayMatchReward();
	}

	public void OnRewardsAnimationFinish()
	{
		// The null check lets this run safely when nothing has subscribed.
		if (OnRewardsAnimationFinished != null)
			OnRewardsAnimationFinished();
	}

	private void Init()
	{
		rankingPointsGO.SetActive(false);
		friendlyPointsGO.SetActive(false);
		rewardCreditsGO.SetActive(false);
	}
}
