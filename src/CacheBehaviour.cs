using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The game's master data (cards, story, achievements, levels, crests, prizes, offers...), read from
/// the JSON text assets of the masters bundle as soon as that bundle is loaded, and the sprites and
/// colours that the screens look up by name, which the scene gives it.
/// </summary>
public class CacheBehaviour : MonoBehaviour
{
	public class CacheDictionary<T>
	{
		private Dictionary<string, T> mDictionary = new Dictionary<string, T>();

		public Dictionary<string, T> Dictionary { get { return mDictionary; } }
	}

	private static CacheBehaviour mInstance;

	public CacheDictionary<Color> crestsColorDictionary = new CacheDictionary<Color>();
	public CacheDictionary<Sprite> lineUpRaritiesDictionary = new CacheDictionary<Sprite>();
	public CacheDictionary<Color> positionsDictionary = new CacheDictionary<Color>();
	public CacheDictionary<Sprite> questsSpriteDictionary = new CacheDictionary<Sprite>();
	public CacheDictionary<Sprite> resourcesDictionary = new CacheDictionary<Sprite>();
	public CacheDictionary<Sprite> stadiumsDictionary = new CacheDictionary<Sprite>();
	public CacheDictionary<Sprite> storyCupsDictionary = new CacheDictionary<Sprite>();
	public CacheDictionary<Sprite> tacticsDictionary = new CacheDictionary<Sprite>();

	private AssetBundle mMasters;
	private Dictionary<string, Dictionary<string, object>> mPlayersInfo = new Dictionary<string, Dictionary<string, object>>();
	private List<AbstractCard> mCardsList = new List<AbstractCard>();
	private List<PlayerCard> mPlayerCardsList = new List<PlayerCard>();
	private List<EquipmentCard> mEquipmentCardsList = new List<EquipmentCard>();
	private List<StadiumCard> mStadiumCardsList = new List<StadiumCard>();
	private List<object> mPrimaryIncrements = new List<object>();
	private List<object> mSecondaryIncrements = new List<object>();
	private List<AchievementGroup> mAchievementGroupList = new List<AchievementGroup>();
	private Dictionary<string, Achievement> mAchievements = new Dictionary<string, Achievement>();
	private List<int> mLevelPoints = new List<int>();
	private Dictionary<int, LevelUnlockReward.LevelUnlockRewardTypeBase> mLevelUnlockRewards = new Dictionary<int, LevelUnlockReward.LevelUnlockRewardTypeBase>();
	private Dictionary<string, UserStory> mStoryTeams = new Dictionary<string, UserStory>();
	private List<StoryChapterInfo> mStoryChapters = new List<StoryChapterInfo>();
	private Dictionary<string, object> mCrestsInfo = new Dictionary<string, object>();
	private List<object> mFriendsPrizes = new List<object>();
	private Dictionary<string, object> mOffersPopupInfo = new Dictionary<string, object>();
	private Dictionary<string, object> mRankingPromotion = new Dictionary<string, object>();
	private List<object> mLoadMessagesObjList = new List<object>();

	public static CacheBehaviour Instance { get { return mInstance; } }

	#region Unity Lifecycle

	void Awake()
	{
		// First instance persists across scene loads; any later copy destroys itself.
		if (ReferenceEquals(mInstance, null))
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	void Update()
	{
		Load();
	}

	#endregion

	#region Master data

	/// <summary>Players, then equipments, then stadiums; the cards are shared, not copies.</summary>
	public List<AbstractCard> CardsList { get { Load(); return mCardsList; } }
	public List<PlayerCard> PlayerCardsList { get { Load(); return mPlayerCardsList; } }
	public List<EquipmentCard> EquipmentCardsList { get { Load(); return mEquipmentCardsList; } }
	public List<StadiumCard> StadiumCardsList { get { Load(); return mStadiumCardsList; } }
	/// <summary>Groups in master order; an achievement's Group is its index here.</summary>
	public List<AchievementGroup> AchievementGroupList { get { Load(); return mAchievementGroupList; } }
	public int TotalAchievementsNum { get { Load(); return mAchievements.Count; } }
	/// <summary>Chapters in story order, indexed by the account's story chapter.</summary>
	public List<StoryChapterInfo> StoryChapters { get { Load(); return mStoryChapters; } }
	/// <summary>The story's bot teams by id.</summary>
	public Dictionary<string, UserStory> StoryTeams { get { Load(); return mStoryTeams; } }
	/// <summary>What each level unlocks, by level; levels that unlock nothing are absent.</summary>
	public Dictionary<int, LevelUnlockReward.LevelUnlockRewardTypeBase> LevelUnlockRewards { get { Load(); return mLevelUnlockRewards; } }
	/// <summary>The crest editor's elements ("crests": fillings, patterns, frames, heads, feet, icons) and colours ("colors").</summary>
	public Dictionary<string, object> CrestsInfo { get { Load(); return mCrestsInfo; } }
	/// <summary>Friends prize levels in ascending points, each {"prize": {"points", "reward"}}.</summary>
	public List<object> FriendsPrizes { get { Load(); return mFriendsPrizes; } }
	public Dictionary<string, object> OffersPopupInfo { get { Load(); return mOffersPopupInfo; } }
	/// <summary>By ranking category name, the last promoted and first relegated position ("up", "down").</summary>
	public Dictionary<string, object> RankingPromotion { get { Load(); return mRankingPromotion; } }
	/// <summary>For each loading lore story, its number of lines.</summary>
	public List<object> LoadMessagesObjList { get { Load(); return mLoadMessagesObjList; } }

	/// <summary>
	/// A new card of the given id at the given level, or null for an unknown id.
	/// </summary>
	public PlayerCard GetPlayerCard(string id, int level)
	{
		Load();
		Dictionary<string, object> info;
		if (id == null || !mPlayersInfo.TryGetValue(id, out info))
		{
			return null;
		}

		PlayerCard card = new PlayerCard(info);
		card.Level = level;
		return card;
	}

	public EquipmentCard GetEquipmentCard(string id)
	{
		return EquipmentCardsList.Find(card => card.Id == id);
	}

	/// <summary>
	/// By stadium number; null when there is none.
	/// </summary>
	public StadiumCard GetStadiumCard(int num)
	{
		return StadiumCardsList.Find(card => card.Num == num);
	}

	/// <summary>
	/// By stadium id ("s" and its number); null when there is none.
	/// </summary>
	public StadiumCard GetStadiumCard(string id)
	{
		return StadiumCardsList.Find(card => card.Id == id);
	}

	public Achievement GetAchievement(string id)
	{
		Load();
		Achievement achievement;
		mAchievements.TryGetValue(id, out achievement);
		return achievement;
	}

	/// <summary>
	/// What a card's main skill has gained at a level from 1 on, over its level 0 value.
	/// </summary>
	public int GetPrimaryIncrementByLevel(int level)
	{
		Load();
		return Convert.ToInt32(mPrimaryIncrements[level - 1]);
	}

	public int GetSecondaryIncrementByLevel(int level)
	{
		Load();
		return Convert.ToInt32(mSecondaryIncrements[level - 1]);
	}

	/// <summary>
	/// The experience points at which a level is reached; past the last level, the last one's.
	/// </summary>
	public int GetLevelPoints(int level)
	{
		Load();
		return mLevelPoints[Mathf.Clamp(level, 1, mLevelPoints.Count) - 1];
	}

	/// <summary>
	/// The sprite name of a crest element, or null when the element is not in the crests master.
	/// </summary>
	public string GetCrestElementSprite(Crest.crest_elements type, string id)
	{
		string list = (type == Crest.crest_elements.foot) ? "feet" : type + "s";
		Dictionary<string, object> crests = (Dictionary<string, object>)CrestsInfo["crests"];
		foreach (object element in (List<object>)crests[list])
		{
			Dictionary<string, object> info = (Dictionary<string, object>)element;
			if ((string)info["id"] == id)
			{
				return (string)info["sprite"];
			}
		}
		return null;
	}

	#endregion

	#region Loading

	/// <summary>
	/// Reads every master once the masters bundle is loaded. Crests come before the story teams,
	/// whose crests look their colours up here, and players before the chapters, which ask for
	/// their reward card.
	/// </summary>
	private void Load()
	{
		if (!ReferenceEquals(mMasters, null))
		{
			return;
		}
		AssetManagerGD manager = AssetManagerGD.Instance;
		AssetBundle masters = (manager == null) ? null : manager.GetBundle(manager.mastersBundle);
		if (masters == null)
		{
			return;
		}
		mMasters = masters;

		mCrestsInfo = (Dictionary<string, object>)Read("crests");
		AddColors(crestsColorDictionary, mCrestsInfo["colors"]);

		Dictionary<string, object> increments = (Dictionary<string, object>)Read("cardprogress");
		mPrimaryIncrements = (List<object>)increments["primary"];
		mSecondaryIncrements = (List<object>)increments["secondary"];

		foreach (object player in (List<object>)Read("players"))
		{
			Dictionary<string, object> info = (Dictionary<string, object>)player;
			PlayerCard card = new PlayerCard(info);
			mPlayersInfo[card.Id] = info;
			mPlayerCardsList.Add(card);
		}
		foreach (object equipment in (List<object>)Read("equipments"))
		{
			mEquipmentCardsList.Add(new EquipmentCard((Dictionary<string, object>)equipment));
		}
		foreach (object stadium in (List<object>)Read("stadiums"))
		{
			mStadiumCardsList.Add(new StadiumCard((Dictionary<string, object>)stadium));
		}
		mCardsList.AddRange(mPlayerCardsList.ConvertAll(card => (AbstractCard)card));
		mCardsList.AddRange(mEquipmentCardsList.ConvertAll(card => (AbstractCard)card));
		mCardsList.AddRange(mStadiumCardsList.ConvertAll(card => (AbstractCard)card));

		List<object> groups = (List<object>)Read("achievements");
		for (int i = 0; i < groups.Count; i++)
		{
			AchievementGroup group = new AchievementGroup((Dictionary<string, object>)groups[i], i);
			mAchievementGroupList.Add(group);
			group.Achievements.ForEach(achievement => mAchievements[achievement.Id] = achievement);
		}

		// Levels run from 1 in order; "competition" or "helper" names what the level unlocks.
		foreach (object level in (List<object>)Read("levels"))
		{
			Dictionary<string, object> info = (Dictionary<string, object>)level;
			mLevelPoints.Add(Convert.ToInt32(info["points"]));
			int num = mLevelPoints.Count;
			if (info.ContainsKey("competition"))
			{
				mLevelUnlockRewards[num] = new LevelUnlockReward.LevelUnlockRewardTypeCompetition((Enums.Competition_t)Convert.ToInt32(info["competition"]));
			}
			else if (info.ContainsKey("helper"))
			{
				mLevelUnlockRewards[num] = new LevelUnlockReward.LevelUnlockRewardTypeItem((Enums.ShopItem_t)Convert.ToInt32(info["helper"]));
			}
		}

		foreach (KeyValuePair<string, object> team in (Dictionary<string, object>)Read("storyteams"))
		{
			mStoryTeams[team.Key] = new UserStory(team.Key, (Dictionary<string, object>)team.Value);
		}
		foreach (object chapter in (List<object>)Read("story"))
		{
			mStoryChapters.Add(new StoryChapterInfo((Dictionary<string, object>)chapter));
		}

		mFriendsPrizes = (List<object>)Read("friendsprizes");
		mOffersPopupInfo = (Dictionary<string, object>)Read("offerspopup");
		mRankingPromotion = (Dictionary<string, object>)Read("rankingpromotion");
		mLoadMessagesObjList = (List<object>)Read("loadmessages");
	}

	private object Read(string master)
	{
		return Json.Deserialize(((TextAsset)mMasters.LoadAsset(master, typeof(TextAsset))).text);
	}

	/// <summary>
	/// Colours are written as HTML colours, e.g. "#FFC451".
	/// </summary>
	private static void AddColors(CacheDictionary<Color> colors, object values)
	{
		foreach (KeyValuePair<string, object> value in (Dictionary<string, object>)values)
		{
			Color color;
			ColorUtility.TryParseHtmlString((string)value.Value, out color);
			colors.Dictionary[value.Key] = color;
		}
	}

	#endregion
}
