/*
 * Holds compile-time constants shared across the game: keys for localized text, analytics event
 * and parameter names, team and competition limits, tutorial indices kept under a preferences key,
 * and local notification ids. Every member is a public const, so its value is copied into each
 * caller at compile time and no instance is needed. Several values are built from earlier ones, so
 * changing a base value shifts every value chained after it.
 */
using UnityEngine;

public class Consts
{
	/* ---------------------------------------------------------------------------------
	 * Language keys
	---------------------------------------------------------------------------------- */
	public const string TACTIC_PREFIX = "tactic_";

	public const string STADIUM_DESC_PREFIX = "stadium_desc";
	public const string INVITE_FRIEND_SUCCESS = "invite_friend_success";
	public const string REMOVE_FRIEND_CONFIRM_TITLE = "remove_friend_confirm_title";
	public const string REMOVE_FRIEND_CONFIRM_MSG = "remove_friend_confirm_msg";
	public const string REMOVE_FRIEND_SUCCESS = "remove_friend_success";


	/* ---------------------------------------------------------------------------------
	 * Analytics events
	---------------------------------------------------------------------------------- */
	public const string PLAY_MATCH_EVENT = "Partido";
	/// <summary>
	/// Each _PARAMn constant names a parameter of the event constant just above it with the same
	/// prefix, numbered from 0; LEVEL_UP_EVENT, for example, has three, and RANKING_EVENT has four.
	/// The same parameter text, such as "Tipo" or "Id", is reused by several events.
	/// </summary>
	public const string PLAY_MATCH_PARAM0 = "Competicion";
	public const string OPEN_ENVELOPE_EVENT = "Abrir sobre";
	public const string OPEN_ENVELOPE_PARAM0 = "Tipo";
	public const string LEVEL_UP_EVENT = "Subida de nivel";
	public const string LEVEL_UP_PARAM0 = "Nivel";
	public const string LEVEL_UP_PARAM1 = "Puntos de competicion";
	public const string LEVEL_UP_PARAM2 = "Puntos de entrenamiento";
	public const string CONSUME_AD_EVENT = "Anuncio por entrada";
	public const string RANKING_EVENT = "Consumir recompensa ranking";
	public const string RANKING_PARAM0 = "Tipo";
	public const string RANKING_PARAM1 = "Posicion";
	public const string RANKING_PARAM2 = "Ranking viejo";
	public const string RANKING_PARAM3 = "Ranking nuevo";
	public const string SPEND_CREDITS_EVENT = "Gastar creditos";
	public const string SPEND_CREDITS_PARAM0 = "Compra";
	public const string SPEND_CREDITS_PARAM1 = "Creditos";
	public const string USE_TICKETS_EVENT = "Gastar entrada";
	public const string MERCHANDISIGN_EVENT = "Activar merchandaising";
	public const string MERCHANDISIGN_PARAM0 = "Id";
	public const string COMERCIAL_REVENUE_EVENT = "Activar explotacion comercial";
	public const string COMERCIAL_REVENUE_PARAM0 = "Id";
	public const string CHANGE_TACTIC_EVENT = "Cambiar tactica";
	public const string CHANGE_TACTIC_PARAM0 = "Id";
	public const string CHANGE_TEAM_EVENT = "Cambiar equipo";
	public const string REQUEST_GIFT_EVENT = "Pedir regalo";
	public const string SEND_GIFT_EVENT = "Enviar regalo";
	public const string ACCEPT_GIFT_EVENT = "Consumir recompensa regalo";
	public const string MATCH_GO_TO_LINEUP_EVENT = "Ir a alineacion despues de partido";
	public const string MATCH_GO_TO_LINEUP_PARAM0 = "Va";


	/* ---------------------------------------------------------------------------------
	 * Teams constants
	---------------------------------------------------------------------------------- */
	public const int MIN_NAME_LENGTH = 4;
	/// <summary>
	/// Together with MIN_NAME_LENGTH above, a name may be 4 to 20 characters long.
	/// </summary>
	public const int MAX_NAME_LENGTH = 20;
	/// <summary>
	/// The three squad groups add up to 8 + 6 + 11 = 25 players.
	/// </summary>
	public const int NUM_PLAYERS_NSUMMONED = 8;
	public const int NUM_PLAYERS_BENCH = 6;
	public const int NUM_PLAYERS_FIELD = 11;
	/// <summary>
	/// This limit of 25 equals MAX_STR_POSITION, the last bound of the position chain below.
	/// </summary>
	public const int MAX_SITUATION_FIELD = 25;
	/// <summary>
	/// This minimum of 20 lies within the 0 to 100 range set by MAX_CONDITION.
	/// </summary>
	public const int MIN_CONDITION_VALUE = 20;
	public const int MAX_POINTS_TRAINING_BAR = 300;
	

	/* ---------------------------------------------------------------------------------
	 * Forced tutorials
	---------------------------------------------------------------------------------- */
	// Prefs key
	public const string TUTORIAL_PREFS_KEY = "tutorial";

	// Forced tutorials
	public const int FORCED_TUTORIAL_CREST = 0;
	/// <summary>
	/// Forced tutorial indices are chained by + 1 from FORCED_TUTORIAL_CREST: CREST 0, LINEUP 1,
	/// TRAINING 2, COMPETITIONS 3, PREGAME 4, POSTGAME 5, PACKETS_NOT_OPENED 6, PACKETS_OPENED 7,
	/// SIGNEDUP 8. Inserting a new one in the chain renumbers every later one.
	/// </summary>
	public const int FORCED_TUTORIAL_LINEUP = FORCED_TUTORIAL_CREST + 1;

	// Ondemand tutorials
	public const int ONDEMAND_TUTORIAL_LINEUP = 0;

	// Forced tutorials
	public const int FORCED_TUTORIAL_TRAINING = FORCED_TUTORIAL_LINEUP + 1;

	// Ondemand tutorials
	public const int ONDEMAND_TUTORIAL_TRAINING = 0;
	/// <summary>
	/// On-demand indices restart at 0 for each screen and count up within it, so TRAINING is 0 and
	/// TRAINING_TACTICS is 1; the same number recurs across screens and does not identify a
	/// tutorial by itself.
	/// </summary>
	public const int ONDEMAND_TUTORIAL_TRAINING_TACTICS = 1;

	// Forced tutorials
	public const int FORCED_TUTORIAL_COMPETITIONS = FORCED_TUTORIAL_TRAINING + 1;

	// Ondemand tutorials
	public const int ONDEMAND_TUTORIAL_COMPETITIONS = 0;

	// Forced tutorials
	public const int FORCED_TUTORIAL_PREGAME = FORCED_TUTORIAL_COMPETITIONS + 1;

	// Ondemand tutorials
	public const int ONDEMAND_TUTORIAL_PREGAME = 0;

	// Forced tutorials
	public const int FORCED_TUTORIAL_POSTGAME = FORCED_TUTORIAL_PREGAME + 1;

	// Ondemand tutorials
	public const int ONDEMAND_TUTORIAL_POSTGAME_SUMMARY = 0;
	public const int ONDEMAND_TUTORIAL_POSTGAME_REWARDS = 1;
	/// <summary>
	/// ALBUM starts again at 0 instead of following POSTGAME_REWARDS.
	/// </summary>
	public const int ONDEMAND_TUTORIAL_ALBUM = 0;

	// Forced tutorials
	public const int FORCED_TUTORIAL_PACKETS_NOT_OPENED = FORCED_TUTORIAL_POSTGAME + 1;
	public const int FORCED_TUTORIAL_PACKETS_OPENED = FORCED_TUTORIAL_PACKETS_NOT_OPENED + 1;

	// Ondemand tutorials
	public const int ONDEMAND_TUTORIAL_PACKETS = 0;
	/// <summary>
	/// SIGNEDUP is the last link, 8; FORCED_TUTORIALS_MAX_INDEX is one past it, 9, which is also
	/// the number of forced tutorials, since they start at 0.
	/// </summary>
	public const int FORCED_TUTORIAL_SIGNEDUP = FORCED_TUTORIAL_PACKETS_OPENED + 1;
	public const int ONDEMAND_TUTORIAL_SIGNEDUP = 0;
	public const int ONDEMAND_TUTORIAL_RANKING = 0;
	public const int ONDEMAND_TUTORIAL_MANAGER = 0;
	public const int ONDEMAND_TUTORIAL_MANAGER_ACHIEVEMENTS = 1;
	public const int ONDEMAND_TUTORIAL_FRIENDS = 0;
	public const int ONDEMAND_TUTORIAL_SUPERCUP = 0;

	// Forced tutorials
	public const int FORCED_TUTORIALS_MAX_INDEX = FORCED_TUTORIAL_SIGNEDUP + 1;

	/* ---------------------------------------------------------------------------------
	 * Competitions constants
	---------------------------------------------------------------------------------- */
	public const int MAX_RECUPERATION_TEAM = 1020;
	public const int MAX_PROGRESSION_TEAM = 922;
	public const int MAX_DEFINITION_TEAM = 744;
	public const int MAX_CONDITION = 100;

	public const float PLAYER_STATE_FACTOR = 0.5f;
	public const float TRAININGS_STATE_FACTOR = 0.5f;

	/// <summary>
	/// Each position bound adds a count to the one before it: 0, then 0 + 5 = 5, 5 + 15 = 20 and 20
	/// + 5 = 25.
	/// </summary>
	public const int MAX_GKP_POSITION = 0;
	public const int MAX_DEF_POSITION = MAX_GKP_POSITION + 5;
	public const int MAX_MDF_POSITION = MAX_DEF_POSITION + 15;
	public const int MAX_STR_POSITION = MAX_MDF_POSITION + 5;

	public const float STATISTICS_MULT_1 = 0.5f;
	/// <summary>
	/// This multiplier is half of STATISTICS_MULT_1.
	/// </summary>
	public const float STATISTICS_MULT_2 = 0.25f;
	
	public const float WRONG_POSITION_FACTOR = 0.5f;
	public const int NUM_STORY_CHAPTERS = 10;
	public const int MAX_PLAYER_LEVEL = 9;

	/* ---------------------------------------------------------------------------------
	 * Generic constants
	---------------------------------------------------------------------------------- */
	public const string DAYS_KEY = "days_key";
	public const string HOURS_KEY = "hours_key";
	public const string MINUTES_KEY = "minutes_key";
	public const int CUP_ROUNDS = 4;


	/* ---------------------------------------------------------------------------------
	 * Local notification Ids
	---------------------------------------------------------------------------------- */
	public const int DAILY_LOCAL_PUSH_ID = 0;
	/// <summary>
	/// The five notification ids are all distinct but are not declared in numeric order: TRAINING
	/// uses 3 and SUPERCUP_BEGIN uses 4. A new id therefore needs a value not yet taken, such as 5.
	/// </summary>
	public const int RANKING_LOCAL_PUSH_ID = 1;
	public const int SUPERCUP_NEXT_LOCAL_PUSH_ID = 2;
	public const int SUPERCUP_BEGIN_LOCAL_PUSH_ID = 4;
	public const int TRAINING_LOCAL_PUSH_ID = 3;
}
