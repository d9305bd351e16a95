/// <summary>
/// What reaching a level unlocks: a competition or a helper.
/// </summary>
public class LevelUnlockReward
{
	/// <summary>
	/// Empty base, so a level's unlocks of either kind can share one type and be told apart by
	/// subclass.
	/// </summary>
	public abstract class LevelUnlockRewardTypeBase
	{
	}

	public class LevelUnlockRewardTypeCompetition : LevelUnlockRewardTypeBase
	{
		public Enums.Competition_t CompetitionUnlock { get; private set; }

		/// <summary>
		/// Holds the competition that reaching the level opens.
		/// </summary>
		public LevelUnlockRewardTypeCompetition(Enums.Competition_t competition)
		{
			CompetitionUnlock = competition;
		}
	}

	public class LevelUnlockRewardTypeItem : LevelUnlockRewardTypeBase
	{
		public Enums.ShopItem_t HelperUnlock { get; private set; }

		/// <summary>
		/// Holds the helper shop item that reaching the level unlocks.
		/// </summary>
		public LevelUnlockRewardTypeItem(Enums.ShopItem_t helper)
		{
			HelperUnlock = helper;
		}
	}
}
