using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class RewardsNotificationManager : MonoBehaviour {

	#region Inspector	
	[SerializeField] private RewardsPopupBehaviour rewardsPopup;

	[SerializeField] private float popupYieldTime = 0.15f;

	// Difetti Sprites
	[SerializeField] private Sprite generalRankingSprite;
	[SerializeField] private Sprite generalGiftSprite;
	[SerializeField] private Sprite generalSupercupSprite;
	#endregion
	
	#region KEYS
	private const string ACHIEVEMENT_TITLE = "reward_achievement_title";

	private const string RANKING_TITLE				= "reward_ranking_title";
	private const string RANKING_MESSAGE			= "reward_ranking_message";
	private const string RANKING_MESSAGE_RANKED_WEEK	= "reward_ranking_ranked_week"; // Ha ascendido 
	private const string RANKING_MESSAGE_UNRANKED_WEEK	= "reward_ranking_unranked_week"; // Sin Cambios
	private const string RANKING_MESSAGE_RANKED_DAY		= "reward_ranking_ranked_day"; // Ha ascendido
	private const string RANKING_MESSAGE_UNRANKED_DAY	= "reward_ranking_unranked_day"; // Ha descendido o debe seguir trabajando duro jefe
	private const string NO_CATEGORY_RANKING_SUBTITLE = "reward_ranking_subtitle_uncat";

	private const string GIFT_TITLE		=	"reward_gift_title";
	private const string GIFT_SUBTITLE	=	"reward_gift_subtitle";
	private const string GIFT_MESSAGE	=	"reward_gift_message";

	private const string SUPERCUP_TITLE = "supercup_reward_title";
    private const string SUPERCUP_SUBTITLE = "supercup_reward_subtitle";
	private const string	SUPERCUP_WIN_MESSAGE = "supercup_win_reward_message";
	private const string	SUPERCUP_LOSE_MESSAGE = "supercup_lost_reward_message";
	#endregion


	#region Singleton
	private static RewardsNotificationManager mInstance;
	public static RewardsNotificationManager Instance {
		get {	return mInstance;	}
	}
	#endregion
	private RewardsNotificationBase currentRewardsNotification;
	private List<RewardsNotificationBase> myNotificationsList;

	private Action onAccept;
	
	private enum ranking_t {
		DAILY	= 0,
		WEEKLY	= 1	
	}

	#region Life-Cycle
	void Awake() {
		if (mInstance == null) {
			mInstance = this;

			myNotificationsList = new List<RewardsNotificationBase>();
		}
		else {
			Destroy(gameObject);
		}
	}
	#endregion

	#region Backend
	public void FetchPendingNotifications() {
		BackendRequests.GetRewardsNotifications((ok, result) => {
			if (ok) {
				var notifications = (List<object>) result;
				myNotificationsList.Clear();
				if (notifications.Count > 0) {
					for (int i=0; i < notifications.Count; ++i) {
						var notificationInfo = (Dictionary<string, object>) notifications[i];
						ProcessNotificationInfo(notificationInfo);
					}
					ShowPopup();
				}
			}
			else {
				var error = result as Dictionary<string, object>;
				ErrorHandler.Instance.ServerError(0, error, null);
			}
		});
	}

	public void OnRewardsNotificationReceived(RewardsNotificationBase rewardsNotification) {
		myNotificationsList.Add(rewardsNotification);
		if (ScenesManagerBehaviour.Instance.LastScene != ScenesManagerBehaviour.Instance.PreGameScene) {
			ShowPopup();
		}
	}

	public void RewardsConsecutionCheck (object data, Action onAccept = null) {
		 var infoData = (Dictionary<string, object>) data;
		if (infoData.ContainsKey("listreward")) {
			List<object> listReward = (List<object>) infoData["listreward"];
			CheckForRewards(listReward, onAccept);
		}
	}
	
	public void CheckForRewards(List<object> listRewards, Action onAccept = null ) {
		myNotificationsList.Clear();
		
		for (int i=0; i < listRewards.Count; ++i) {
			var reward = (Dictionary<string, object>) listRewards[i];
			ProcessNotificationInfo(reward);
		}
		
		this.onAccept = onAccept;
		
		ShowPopup();
	}	
	#endregion

	#region Rewards
	private void ShowPopup() {
		if (myNotificationsList.Count > 0) {
			currentRewardsNotification = myNotificationsList[0];
			rewardsPopup.Show(currentRewardsNotification);
		}
	}

	private void ProcessNotificationInfo(Dictionary<string, object> rewardsNotificationInfo) {
		var rewardsNotification = CreateRewardNotification(rewardsNotificationInfo);
		if (rewardsNotification != null) {
			myNotificationsList.Add(rewardsNotification);
		}
		else {
			Debug.LogError("Unexpected RewardsNotification type");
		}
	}
	
	// Custom Method
	public void OnAccept() {
		// 1 - Provocamos el evento
		if (currentRewardsNotification != null) {
			NotifyConsumedReward(currentRewardsNotification);
		}
		else {
			rewardsPopup.Hide();
			
			Debug.LogError("Notification being shown is unknown");
		}
		
		// 2 - Provocamos el evento AUTOMATICO OnAccept, si existe
		if (onAccept != null) {
			onAccept();	
		}

	}
	
	private void NotifyConsumedReward(RewardsNotificationBase currentRewardNotification) {
		var currentId = currentRewardsNotification._Id;
		
		BackendRequests.ConsumeRewarsdNotification(currentId, (ok, result) => {
			if (ok) {
				AudioManager.Instance.PlayRewardsPopupAccept();
				
				var info = (Dictionary<string, object>) result;
				Account.Instance.Achievements = Convert.ToInt32(info["achievementPoints"]);

				RefreshResources(info);

				rewardsPopup.Hide();

				//Android - IOS -> ACHIEVEMENTS
				if (currentRewardNotification != null && 
				    currentRewardNotification.GetType() == typeof(RewardsNotificationAchievement)) {
					RewardsNotificationAchievement achievementReward = 
						(RewardsNotificationAchievement) currentRewardNotification;
					#if UNITY_ANDROID || UNITY_IOS
					Social.ReportProgress(achievementReward.GpgId, 100.0f, success => {
						if(!success)
							Debug.Log("Achievement with google id: " + achievementReward.GpgId + " couldn't be displayed");
					});
					#endif
				}
			}
			else {
				ErrorHandler.Instance.ServerError(0, null, () => {
					rewardsPopup.Hide();	
				});
			}
			
			myNotificationsList.Remove(currentRewardsNotification);
			currentRewardsNotification = null;
			
			if (myNotificationsList.Count > 0) {
				StartCoroutine(RewardsYield(popupYieldTime));	
			}
		});
	}
	
	#region Factory Methods
	
	private RewardsNotificationBase CreateRewardNotification(Dictionary<string, object> rewardsNotificationInfo) {
		RewardsNotificationBase result = null;
		
		int type = Convert.ToInt32(rewardsNotificationInfo["type"]);
		switch ((RewardsNotificationBase.reward_situation_t) type) {
		case RewardsNotificationBase.reward_situation_t.ACHIEVEMENT:
			result = CreateAchievementReward(rewardsNotificationInfo);
			break;
		case RewardsNotificationBase.reward_situation_t.RANKING:
			result = CreateRankingReward(rewardsNotificationInfo);
			break;
		case RewardsNotificationBase.reward_situation_t.FRIEND_PRIZE:
			result = CreateFriendPrizeReward(rewardsNotificationInfo);
			break;
		case RewardsNotificationBase.reward_situation_t.SPECIAL_EVENT:
			result = CreateSpecialEventReward(rewardsNotificationInfo);
			break;
		case RewardsNotificationBase.reward_situation_t.SUPERCUP:
			result = CreateSuperCupReward(rewardsNotificationInfo);
			break;
        }
		return result;
	}
	
	private RewardsNotificationAchievement CreateAchievementReward(Dictionary<string, object> rewardsNotification) {
		// 1 - Datos
		RewardsNotificationAchievement result = null;

		Dictionary<string, object> _idDict = (Dictionary<string, object>) rewardsNotification["_id"];
		string _id = (string) _idDict["$oid"];
		
		string idAchievement = (string) rewardsNotification["idAchievement"];
		int achievementValue = Convert.ToInt32(idAchievement);
		Achievement achievement = CacheBehaviour.Instance.GetAchievement(idAchievement);
		
		var title = Localization.Instance.Get(ACHIEVEMENT_TITLE);
		var subtitle = Localization.Instance.Get(achievement.Name);
		var message = Localization.Instance.Get(achievement.Description);
		var gpg_id = achievement.GpgId;
		
		Dictionary<string, object> rewards = (Dictionary<string, object>) rewardsNotification["reward"];
		List<Reward> rewardsList = CalculateRewards(rewards);

		var newObject = AssetManagerGD.Instance.GetAssetFromBundle(AssetManagerGD.Instance.achievementsBundle, achievement.Icon);
		Texture2D texture = newObject as Texture2D;
		var icon = Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), Vector2.zero);
		
		var achievementGroup = CacheBehaviour.Instance.AchievementGroupList[achievement.Group];
		
		result = new RewardsNotificationAchievement(achievementValue, gpg_id, _id, 
		                                            title, subtitle, message, icon, rewardsList);

		return result;
	}

	private RewardsNotificationRanking CreateRankingReward(Dictionary<string, object> rewardsNotification) {
		RewardsNotificationRanking result = null;
		
		Dictionary<string, object> _idDict = (Dictionary<string, object>) rewardsNotification["_id"];
		string _id = (string) _idDict["$oid"];

		Dictionary<string, object> rankingInfo = (Dictionary<string, object>) rewardsNotification["ranking"];

		int info = Convert.ToInt32(rankingInfo["type"]);
		ranking_t type = (ranking_t) info;
		int position = Convert.ToInt32(rankingInfo["position"]);
		
		var title = Localization.Instance.Get("reward_ranking_title_" + info);
		var subtitle = string.Empty;
		var message = string.Empty;
		
		bool noReward = (bool) rankingInfo["noReward"];
		int oldCategory = -1;
		int newCategory = -1;
		if (type == ranking_t.DAILY) {
			oldCategory = Convert.ToInt32(rankingInfo["oldLevel"]);
			newCategory = Convert.ToInt32(rankingInfo["currentLevel"]);
			
			Enums.Category_t unlockedCategory = (Enums.Category_t) oldCategory;
			Enums.Category_t newAcquiredCategory = (Enums.Category_t) newCategory;
			var newCategoryString = Localization.Instance.Get(newAcquiredCategory.ToString());
			
			string messageKey = noReward ? RANKING_MESSAGE_UNRANKED_DAY : RANKING_MESSAGE_RANKED_DAY;
			message = Localization.Instance.Get(messageKey, position.ToString(), newCategoryString);
			
			subtitle = Localization.Instance.Get(unlockedCategory.ToString());
		}
		else {
			subtitle = Localization.Instance.Get(NO_CATEGORY_RANKING_SUBTITLE);
			string messageKey = noReward ? RANKING_MESSAGE_UNRANKED_WEEK : RANKING_MESSAGE_RANKED_WEEK;
			message = Localization.Instance.Get(messageKey, position.ToString());
		}
		
		var icon = generalRankingSprite;
		
		Dictionary<string, object> rewards = (Dictionary<string, object>) rewardsNotification["reward"];
		List<Reward> rewardsList = CalculateRewards(rewards);
		
		result = new RewardsNotificationRanking(info, oldCategory, newCategory, position, _id, 
		                                        title, subtitle, message, icon, rewardsList);

		return result;
	}

	private RewardsNotificationGift CreateFriendPrizeReward(Dictionary<string, object> rewardsNotification) {
		RewardsNotificationGift result = null;
		
		Dictionary<string, object> _idDict = (Dictionary<string, object>) rewardsNotification["_id"];
		string _id = (string) _idDict["$oid"];

		var title = Localization.Instance.Get(GIFT_TITLE);
		var subtitle = Localization.Instance.Get(GIFT_SUBTITLE);
		var info = Convert.ToInt32(rewardsNotification["pointsFriends"]);
		var message = Localization.Instance.Get(GIFT_MESSAGE, info.ToString());
		
		var icon = generalGiftSprite;
		
		Dictionary<string, object> rewards = (Dictionary<string, object>) rewardsNotification["reward"];
		List<Reward> rewardsList = CalculateRewards(rewards);
		
		result = new RewardsNotificationGift(info, _id, title, subtitle, message, icon, rewardsList);

		return result;
	}

	private RewardsNotificationBase CreateSpecialEventReward(Dictionary<string, object> rewardsNotification) {
		RewardsNotificationSpecialEvent result = null;
		Dictionary<string, object> specialEventData;
		specialEventData = (Dictionary<string, object>) rewardsNotification;
		
		string _id = (string) specialEventData["_id"];
		string iconString = (string) specialEventData["image"];
		var newObject = AssetManagerGD.Instance.GetAssetFromBundle(AssetManagerGD.Instance.specialEventsImagesBundle, iconString);
		Texture2D texture = newObject as Texture2D;
		var icon = Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), Vector2.zero);
		
		string title_key = (string) specialEventData["title"];
		string message_key = (string) specialEventData["message"];
		
		var title = Localization.Instance.Get(title_key);
		var message = Localization.Instance.Get(message_key);
		
		string url = (string) specialEventData["url"];
		
		Dictionary<string, object> rewards = (Dictionary<string, object>) specialEventData["reward"];
		List<Reward> rewardsList = CalculateRewards(rewards);
		
		result = new RewardsNotificationSpecialEvent(url, _id, title, string.Empty, message, icon, rewardsList);
		
		return result;
	}

	private RewardsNotificationBase CreateSuperCupReward(Dictionary<string, object> rewardsNotification) {
		RewardsNotificationSuperCup result = null;
		
		Dictionary<string, object> _idDict = (Dictionary<string, object>) rewardsNotification["_id"];
		string _id = (string) _idDict["$oid"];
		
		int phase = Convert.ToInt32(rewardsNotification["phase"]);
		bool win = phase == 0;
		
		var icon = generalSupercupSprite;
		var messageKey = win ? SUPERCUP_WIN_MESSAGE : SUPERCUP_LOSE_MESSAGE;
		
		var title = Localization.Instance.Get(SUPERCUP_TITLE);
		var subtitle = Localization.Instance.Get(SUPERCUP_SUBTITLE);
		var message = Localization.Instance.Get(messageKey);
		
		Dictionary<string, object> rewards = (Dictionary<string, object>) rewardsNotification["reward"];
		List<Reward> rewardsList = CalculateRewards(rewards);
		
		result = new RewardsNotificationSuperCup(_id, title, string.Empty, message, icon, rewardsList);
		
		return result;
	}

	#endregion
	#region Share
	private List<Reward> CalculateRewards(Dictionary<string, object> rewards) {
		List<Reward> result = new List<Reward>();

		// Comprobamos si hay credito
		int credit = Convert.ToInt32(rewards["credits"]);
		if (credit > 0) {
			Reward creditReward = new Reward(credit, Reward.reward_t.CREDITS);
			result.Add(creditReward);
		}
		
		// Comprobamos si hay energyDrinks
		int energyDrinks = Convert.ToInt32(rewards["energyDrinks"]);
		if (energyDrinks > 0) {
			Reward energyDrinksReward = new Reward(energyDrinks, Reward.reward_t.ENERGY_DRINKS);
			result.Add(energyDrinksReward);
		}
		
		// Comprobamos si hay tickets
		int tickets = Convert.ToInt32(rewards["tickets"]);
		if (tickets > 0) {
			Reward ticketsReward = new Reward(tickets, Reward.reward_t.TICKETS);
			result.Add(ticketsReward);
		}
		
		// Comprobamos si hay mundialistos
		bool containsEnvelope = rewards["envelope"] != null && rewards["envelope"].GetType() == typeof(Dictionary<string, object>);
		if (containsEnvelope){
			var envelope = (Dictionary<string, object>) rewards["envelope"];
			int quantity = Convert.ToInt32(envelope["quantity"]);
			if (quantity > 0) {
				int envelopeTypeInfo = Convert.ToInt32(envelope["type"]);
				Packet.Packet_t envelopeType = (Packet.Packet_t) envelopeTypeInfo;
				Reward envelopeReward = null;
				switch (envelopeType) {
				case Packet.Packet_t.BASIC:
					envelopeReward = new Reward(quantity, Reward.reward_t.ENVELOPE_BASIC);
					break;
				case Packet.Packet_t.ADVANCED:
					envelopeReward = new Reward(quantity, Reward.reward_t.ENVELOPE_ADVANCED);
					break;
				case Packet.Packet_t.PREMIUM:
					envelopeReward = new Reward(quantity, Reward.reward_t.ENVELOPE_PREMIUM);
					break;
				case Packet.Packet_t.EQUIPMENTS:
					envelopeReward = new Reward(quantity, Reward.reward_t.ENVELOPE_EQUIPMENT);
					break;
				}
				result.Add(envelopeReward);
			}
		}
		return result;
	}
	#endregion
	
	private void RefreshResources(Dictionary<string, object> resourcesInfo) {
		int credits = Convert.ToInt32(resourcesInfo["credits"]);
		int energyDrinks = Convert.ToInt32(resourcesInfo["energyDrinks"]);
		int tickets = Convert.ToInt32(resourcesInfo["tickets"]);
		bool hasPackets = (bool) resourcesInfo["hasPackets"];
		
		Account.Instance.Credits = credits;
		Account.Instance.EnergyDrinks = energyDrinks;
		Account.Instance.Tickets = tickets;
		Account.Instance.HasPackets = hasPackets;
	}
	#endregion


	private IEnumerator RewardsYield(float yieldTime) {
		yield return new WaitForSeconds(yieldTime);
		ShowPopup();
	}
}
