using UnityEngine;

public class Enums
{
	/// <summary>
	/// Category_t.
	/// In JSON, "category" shall be in lowercase (gold, silver, bronze)
	/// </summary>
	public enum Category_t
	{
		/// <summary>
		/// Numbering starts at 1 and sorts from highest to lowest grade, so a smaller value means a
		/// better category.
		/// </summary>
		CATEGORY_GOLD = 1,
		CATEGORY_SILVER = 2,
		CATEGORY_BRONZE = 3
	};

	/// <summary>
	/// Competition_t.
	/// In JSON, "type" shall be in lowercase (story, ...)
	/// </summary>
	public enum Competition_t
	{
		/// <summary>
		/// Explicit values keep the numbers fixed when entries are reordered, as code may store or
		/// send them as integers.
		/// </summary>
		STORY = 0,
		RANKING = 1,
		LEAGUE = 2,
		SUPERCUP = 3,		// DESTACADAS
		CHAMPIONS = 4,		// COPA
		FRIEND = 5			// AMISTOSO
	};

	/// <summary>
	/// Phases_t.
	/// In JSON, "phase" shall be in lowercase (final, semifinals, ...)
	/// </summary>
	/// <remarks>
	/// GROUP_STAGE is not included in the competition phase json
	/// </remarks>
	public enum Phases_t
	{
		/// <summary>
		/// Lower value means a later stage, so FINAL is 0 and the numbers grow toward earlier
		/// rounds.
		/// </summary>
		FINAL = 0,
		SEMI_FINALS = 1,
		QUARTER_FINALS = 2,
		EIGTH_FINALS = 3,
		ROUND_OF_16 = 4,
		ROUND_OF_32 = 5,
		ROUND_OF_64 = 6,
		/// <summary>
		/// Value 99 leaves room for more knockout rounds to be added before it.
		/// </summary>
		GROUP_STAGE = 99
	};

	/// <summary>
	/// Result_t.
	/// </summary>
	public enum Result_t
	{
		WIN = 0,
		TIE = 1,
		LOSE = 2
	};

	/// <summary>
	/// Round_t.
	/// </summary>
	public enum Round_t
	{
		_1ST_LEG = 0,
		_2ND_LEG = 1
	};

	/// <summary>
	/// Payment Method
	/// </summary>
	public enum payment_t
	{
		/// <summary>
		/// Values are fixed explicitly so stored or transmitted numbers keep their meaning.
		/// </summary>
		CARD_CREDITS = 0,
		CREDITS = 1,
		MONEY = 2
	};

	/// <summary>
	/// ShopGroup_t.
	/// In 'Will be static' shop_items the id correspond to the asset reference in game
	/// but it can do not because the id is unique without the group
	/// </summary>
	public enum ShopGroup_t
	{
		CREDITS = 0,
		RESOURCES = 1,
		ENVELOPES = 2,
		OFFERS = 3,
		HELPERS = 4
	};
	
	/// <summary>
	/// ShopItem_t.
	/// Will be static
	/// </summary>
	public enum ShopItem_t
	{
		/// <summary>
		/// Starts at 1, so 0 is not a valid item type.
		/// </summary>
		CREDIT = 1,
		TICKET = 2,
		ENERGY_DRINK = 3,
		ENVELOPE = 4,
		OFFER = 5,
		SCOUT = 6,
		MEDIC = 7,
		LAWYER = 8,
		FIELD_ASSISTANT = 9,
		CARD_CREDITS = 10
	};
	
	/// <summary>
	 /// Represents the tactic chosen to play the match.
	 /// </summary>
	 /// <remarks>
	 /// In JSON the name tactic shall be in lowercase (counterattack, direct_soccer, ...)
	 /// </remarks>
	public enum Tactic_t
	{
		COUNTER_ATTACK = 1,
		DIRECT_FOOTBALL = 2,
		CATENACCIO = 3,
		HOLDING = 4,
		TOTAL_FOOTBALL = 5
	};

	/// <summary>
	/// SCRENARIO: the request a server error came from, as ErrorHandler.ServerError logs it
	/// (other callers pass the plain numbers 0 to 5).
	/// </summary>
	public static class SCRENARIO
	{
		public const int SCR_GET_ACHIEVEMENTS = 6;
		public const int SCR_GET_USER_INFO = 7;
	};

	public enum match_result
	{
		home_wins = 0,
		/// <summary>
		/// Values after home_wins are implicit (1, 2, 3), so inserting an entry shifts every value
		/// that follows it.
		/// </summary>
		away_wins,
		tie,
		not_played,
		home_won = home_wins
	};

	public enum ACHIEVEMENT_TYPE
	{
		TRIGGERED = 0,
		INCREMENTAL = 1
	};
}
