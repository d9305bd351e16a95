/*
 * Drives a player detail popup for a lineup card: it fills in avatar, stats, condition, special
 * ability, equipment, sanctions and injuries, and lists the equipment the player can use. One
 * instance is kept as a static singleton. Start hides the popup, subscribes to medic and lawyer
 * count changes and fetches the equipment inventory. Show then fills the UI and starts a coroutine
 * that waits for that inventory before building the equipment list. Appeal, recover and equip
 * actions go to the backend, and each completion handler writes the returned values into the
 * player's condition, the account and this UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerPopupBehaviour : MonoBehaviour
{
	/// <summary>
	/// Localization keys passed to Localization.Instance.Get to build popup titles and messages.
	/// </summary>
	private const string PLAYER_SAME_EQUIPATION_MESSAGE = "player_same_equipation_message";
	private const string PLAYER_ALREADY_EQUIPED_MESSAGE = "player_already_equiped_message";
	private const string PLAYER_EQUIPATION_WARNING_TITLE = "player_equipation_warning_title";
	private const string APPEAL_TITLE_KEY = "appeal_title";
	private const string APPEAL_MSG_KEY = "appeal_msg";
	private const string APPEAL_KEY = "appeal";
	private const string RECOVER_TITLE_KEY = "recover_title";
	private const string RECOVER_MSG_KEY = "recover_msg";
	private const string RECOVER_KEY = "recover";
	private const string CREDITS_PER_DAY_KEY = "credits_per_day";
	private const string MATCHES_LEFT_KEY = "matches_left";
	private const string APPEAL_SUCCESS_TOTAL_TITLE_KEY = "appeal_success_total_title";
	private const string APPEAL_SUCCESS_PARTIAL_TITLE_KEY = "appeal_success_partial_title";
	private const string APPEAL_ERROR_TITLE_KEY = "appeal_error_title";
	private const string RECOVER_SUCCESS_TOTAL_TITLE_KEY = "recover_success_total_title";
	private const string RECOVER_SUCCESS_PARTIAL_TITLE_KEY = "recover_success_partial_title";
	private const string RECOVER_ERROR_TITLE_KEY = "recover_error_title";
	private const string APPEAL_SUCCESS_TOTAL_KEY = "appeal_success_total";
	private const string APPEAL_SUCCESS_PARTIAL_KEY = "appeal_success_partial";
	private const string APPEAL_ERROR_KEY = "appeal_error";
	private const string RECOVER_SUCCESS_TOTAL_KEY = "recover_success_total";
	private const string RECOVER_SUCCESS_PARTIAL_KEY = "recover_success_partial";
	private const string RECOVER_ERROR_KEY = "recover_error";

	/// <summary>
	/// Multiplier applied to base attack and defense when SetAttackAndDefenseValues is called with
	/// handicap set, so a value of 40 becomes 20 before flooring.
	/// </summary>
	private const float WRONG_POSITION_FACTOR = 0.5f;

	[SerializeField] private Image avatar;
	[SerializeField] private Image avatarBG;
	[SerializeField] private Text playerName;
	[SerializeField] private Text info;
	[SerializeField] private Text quality;

	[SerializeField] private Text defenseText;
	[SerializeField] private Text attackText;

	[SerializeField] private Image condition;

	[SerializeField] private GameObject specialAbility;
	[SerializeField] private Text specialAbilityName;
	[SerializeField] private Text specialAbilityDescription;

	[SerializeField] private GameObject noEquipment;
	[SerializeField] private GameObject withEquipment;
	[SerializeField] private Image equipmentIcon;
	[SerializeField] private Image equipmentBG;
	[SerializeField] private Text equipmentName;
	[SerializeField] private Text equipmentAttack;
	[SerializeField] private Text equipmentDefense;
	[SerializeField] private Text equipmentDuration;

	[SerializeField] private GameObject sanctionAndInjureLayout;
	[SerializeField] private GameObject sanctioned;
	[SerializeField] private Text sanctionedText;
	[SerializeField] private GameObject injured;
	[SerializeField] private Text injuredText;

	[SerializeField] private Text medics;
	[SerializeField] private Text lawyers;

	[SerializeField] private Image positionImageColor;

	[SerializeField] private GameObject lArrow;
	[SerializeField] private GameObject rArrow;

	[SerializeField] private Image jerseyChest;
	[SerializeField] private Image jerseyArms;
	[SerializeField] private Image jerseyDetails;

	[SerializeField] private Transform equipmentsContent;

	/// <summary>
	/// DrawStars picks one of the three grade arrays and uses only indices 0 and 1 of it, so each
	/// grade array needs at least two sprites.
	/// </summary>
	[SerializeField] private Image[] starImages;
	[SerializeField] private Sprite[] bronzeStars;
	[SerializeField] private Sprite[] silverStars;
	[SerializeField] private Sprite[] goldenStars;

	/// <summary>
	/// Set by the first instance to run Awake; later instances destroy their own GameObject
	/// instead.
	/// </summary>
	private static PlayerPopupBehaviour mInstance;

	/// <summary>
	/// The card being shown; null while hidden, and most methods below dereference it without
	/// checking.
	/// </summary>
	private LineUpCard mPlayer;

	/// <summary>
	/// Becomes true once the first equipment fetch succeeds; ShowEquipments polls it each frame
	/// until then.
	/// </summary>
	private bool mDataLoaded;
    /// <summary>
    /// Pool of equipment item views created on demand and reused on later shows; entries are hidden
    /// rather than destroyed.
    /// </summary>
    private List<EquipmentItemBehaviour> mEquipmentItems = new List<EquipmentItemBehaviour>();
	/// <summary>
	/// Raw inventory entries, each a dictionary holding a quantity under "q" and an equipment id
	/// under "i".
	/// </summary>
	private List<object> mEquipmentsData = new List<object>();

	private Sprite[][] starSprites;

	/// <summary>
	/// Both counts are cached so the Sanctioned and Injured setters can each decide the shared
	/// layout's visibility from the two values together.
	/// </summary>
	private int mSanctioned;
	private int mInjured;

	private static Action mp;

	public static PlayerPopupBehaviour Instance
	{
		get
		{
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		// Starts hidden, and the popup is reopened only through Show.
		Hide();

		// Seeds the counters from the account; later changes arrive through the MedicChange and
		// LawyerChange events subscribed below.
		Medics = Account.Instance.Medics;
		Lawyers = Account.Instance.Lawyers;

		Account.Instance.MedicChange += OnMedicChange;
		Account.Instance.LawyerChange += OnLawyerChange;

		// Asynchronous fetch; until OnGetEquipmentsDone succeeds, any ShowEquipments coroutine
		// keeps waiting.
		BackendRequests.GetEquipments(OnGetEquipmentsDone);
	}

	void OnDestroy()
	{
		Account.Instance.MedicChange -= OnMedicChange;
		Account.Instance.LawyerChange -= OnLawyerChange;	
	}

	public void Show(LineUpCard player, bool deactivateLArrow, bool deactivateRArrow)
	{
		// Activation must come before StartCoroutine below, because Unity cannot start a coroutine
		// on an inactive GameObject.
		gameObject.SetActive(true);
		lArrow.SetActive(!deactivateLArrow);
		rArrow.SetActive(!deactivateRArrow);

		mPlayer = player;
		Init();
		StartCoroutine(ShowEquipments());
	}

	public void Hide()
	{
		// Deactivating also stops any running ShowEquipments coroutine, since Unity halts
		// coroutines on inactive objects.
		gameObject.SetActive(false);
		mPlayer = null;
		HideEquipments();
	}

	public void AppealClick()
	{
		// The helper popup runs its callback with whether the purchase came from a video reward,
		// and that flag is passed on to the backend request.
		if (!mPlayer.MyPlayer.Condition.HasBeenAppealed)
		{
			HelperPopsUpManager.Instance.Show(Enums.ShopItem_t.LAWYER, (isVideoReward) => {
				Appeal(isVideoReward);
			});
		}
		else
		{
			PredefinedWarningPopups.Instance.PlayerAlreadyAppealedError();
		}
	}

	public void RecoverClick()
	{
		if (!mPlayer.MyPlayer.Condition.HasBeenHealed)
		{
			HelperPopsUpManager.Instance.Show(Enums.ShopItem_t.MEDIC, (isVideoReward) => {
				Recover(isVideoReward);
			});
		}
		else
		{
			PredefinedWarningPopups.Instance.PlayerAlreadyHealedError();
		}
	}

	public void NextPlayer()
	{
		// Hides first so the pooled equipment items and mPlayer are cleared before the lineup
		// manager moves to the next player.
		Hide();
		LineupManager.Instance.OnNextPlayerClicked();
	}

	public void PreviousPlayer()
	{
		Hide();
		LineupManager.Instance.OnPreviousPlayerClicked();
	}

	private void Init()
	{
		// Every setter below reads mPlayer, so Show must assign it before calling Init.
		Avatar = mPlayer.MyPlayer.Card; // Avatar must be first
		PlayerName = mPlayer.MyPlayer.Card.LongName;
		Info = Localization.Instance.Get(mPlayer.MyPlayer.Card.SpecificPosition, Localization.StringModifier.TO_UPPER);
		Quality = mPlayer.MyPlayer.Card.Quality;

		SetAttackAndDefenseValues();

		Condition = mPlayer.MyPlayer.Condition.ConditionValue;

		//Special ability needs to be placed before equipment
		SpecialAbility = mPlayer.MyPlayer.Card.SpecialAbilityId;
		Equipment = mPlayer.MyPlayer.Condition.EquipmentId;
		EquipmentDuration = mPlayer.MyPlayer.Condition.EquipmentDuration;

		Sanctioned = mPlayer.MyPlayer.Condition.NumSanctioned;
		Injured = mPlayer.MyPlayer.Condition.Injured;

		// Throws if the position name is missing from the cached colour dictionary.
		positionImageColor.color = CacheBehaviour.Instance.positionsDictionary.Dictionary[mPlayer.MyPlayer.Card.Position.ToString()];

		// Rebuilt on every Init so DrawStars always indexes bronze, silver and gold at 0, 1 and 2.
		starSprites = new Sprite[][] {bronzeStars, silverStars, goldenStars};

		DrawStars(mPlayer.MyPlayer.Card.Level);
	}

	public PlayerCard Avatar
	{
		set
		{
			// A null card leaves every avatar and jersey image as it was.
			if (value != null)
			{
				Texture2D avatarTexture = AssetManagerGD.Instance.GetAssetFromPlayerBundles(value.Sprite) as Texture2D;
				// If the texture is missing from the bundles, the previous player's sprite stays
				// on screen.
				if (avatarTexture != null)
				{
					avatar.sprite = Sprite.Create(avatarTexture, new Rect(0, 0, avatarTexture.width, avatarTexture.height), Vector2.zero);
				}

				avatarBG.sprite = CacheBehaviour.Instance.lineUpRaritiesDictionary.Dictionary[value.Rarity.ToString()];

				jerseyChest.color = Account.Instance.Jersey.Chest.Color;
				jerseyArms.color = Account.Instance.Jersey.Arms.Color;
				jerseyDetails.color = Account.Instance.Jersey.Detail.Color;
			}
		}
	}
	private string PlayerName
	{
		set { playerName.text = value; }
	}

	private string Info
	{
		set { info.text = value; }
	}

	private int Quality
	{
		set { quality.text = value.ToString(); }
	}

	private int Condition
	{
		// The cast happens before dividing so the result is not an integer quotient: 75 gives a
		// fill of 0.75, where integer division would give 0.
		set { condition.fillAmount = (float) value / 100; }
	}

	private string SpecialAbility
	{
		set
		{
			// The name and description are still written when the id is empty; only the container
			// is hidden.
			specialAbility.SetActive(!string.IsNullOrEmpty(value));
			specialAbilityName.text = Localization.Instance.Get("sa_" + value) + ":";
			specialAbilityDescription.text = Localization.Instance.Get("sa_desc_" + value);
		}
	}

	private string Equipment
	{
		set
		{
			// A null card is treated as no equipment: empty texts, hidden icon, bronze background
			// and the noEquipment panel shown.
			EquipmentCard equipmentCard = CacheBehaviour.Instance.GetEquipmentCard(value);
			equipmentName.text = (equipmentCard == null) ? string.Empty : Localization.Instance.Get(equipmentCard.Name);

			if (equipmentCard != null)
			{
				// Set avatar sprite
				Texture2D avatarTexture = AssetManagerGD.Instance.GetAssetFromBundle(AssetManagerGD.Instance.equipmentsBundle, equipmentCard.Sprite) as Texture2D;
				
				if (avatarTexture != null)
				{
					equipmentIcon.sprite = Sprite.Create(avatarTexture, new Rect(0, 0, avatarTexture.width, avatarTexture.height), Vector2.zero);
				}
			}
			
			// Icon bg
			string rarity = (equipmentCard == null) ? AbstractCard.Rarity_t.BRONZE.ToString() : equipmentCard.Rarity.ToString();
			
			// Bronze is the fallback background so the rarity lookup has a key even when nothing
			// is equipped.
			equipmentBG.sprite = CacheBehaviour.Instance.lineUpRaritiesDictionary.Dictionary[rarity];
			
			equipmentIcon.enabled = (equipmentCard != null);
			
			equipmentAttack.text = (equipmentCard == null) ? string.Empty : "+" + equipmentCard.AttackValue.ToString();
			equipmentDefense.text = (equipmentCard == null) ? string.Empty : "+" + equipmentCard.DefenseValue.ToString();

			noEquipment.SetActive(equipmentCard == null);
			withEquipment.SetActive(equipmentCard != null);
		}
	}
	
	private int EquipmentDuration
	{
		set
		{
			// The count is passed as a format argument to the "matches_left" text, the same key
			// that sanctions and injuries use.
			equipmentDuration.text = Localization.Instance.Get(MATCHES_LEFT_KEY, value.ToString());
		}
	}

	private int Sanctioned
	{
		set
		{
			mSanctioned = value;
			sanctioned.SetActive(mSanctioned > 0);
			sanctionedText.text = Localization.Instance.Get(MATCHES_LEFT_KEY, mSanctioned.ToString());

			// Checks both counts so that clearing one does not hide the layout while the other is
			// still positive.
			sanctionAndInjureLayout.SetActive(mSanctioned > 0 || mInjured > 0);
		}
	}

	private int Injured
	{
		set
		{
			mInjured = value;
			injured.SetActive(mInjured > 0);
			injuredText.text = Localization.Instance.Get(MATCHES_LEFT_KEY, mInjured.ToString());

			// In Init, Sanctioned runs while mInjured still holds the previous player's value;
			// this line then recomputes visibility with both current counts.
			sanctionAndInjureLayout.SetActive(mSanctioned > 0 || mInjured > 0);
		}
	}
	
	private int Medics
	{
		set
		{
			medics.text = value.ToString();
			
			// Zero or a negative count is shown in red as a cue that none are available.
			if (value > 0)
			{
				medics.color = Color.white;
			}
			else
			{
				medics.color = Color.red;
			}
		}
	}
	
	private int Lawyers
	{
		set
		{
			lawyers.text = value.ToString();
			
			if (value > 0)
			{
				lawyers.color = Color.white;
			}
			else
			{
				lawyers.color = Color.red;
			}
		}
	}

	private void SetDefense(int defense, bool changeColor)
	{
		defenseText.text = defense.ToString();
		defenseText.color = changeColor ? Color.green : Color.white;
	}

	private void SetAttack(int attack, bool changeColor)
	{
		attackText.text = attack.ToString();
		attackText.color = changeColor ? Color.green : Color.white;
	}

	private void OnUseEquipmentDone(bool success, object data)
	{
		if (success)
		{
			// The success payload must contain "equipments", "idEquipment", "matches" and
			// "achievementPoints".
			Dictionary<string, object> JSONObject = data as Dictionary<string, object>;

			List<object> newEquipmentsData = JSONObject["equipments"] as List<object>;

			// Rebuilds the inventory list first, so the item just used shows its reduced quantity.
			UpdateEquipmentData(newEquipmentsData);

			string idEquipment = JSONObject["idEquipment"] as string;
			mPlayer.MyPlayer.Condition.EquipmentId = idEquipment;

			int matches = Convert.ToInt32(JSONObject["matches"]);
			mPlayer.MyPlayer.Condition.EquipmentDuration = matches;

			// The card's own values are refreshed before the popup recomputes its numbers from the
			// same condition data.
			mPlayer.RefreshCondition();

			mPlayer.SetNewValues();
			// Team statistics are recalculated here only when IsPlayerCardActive is false.
			if(!mPlayer.IsPlayerCardActive)
			{
				FieldManager.Instance.CalculateStatistics();
			}

			// Calculate attacking and defense values
			SetAttackAndDefenseValues();

			// Set ui
			Equipment = idEquipment;
			EquipmentDuration = matches;

			// Check for rewards
			RewardsNotificationManager.Instance.RewardsConsecutionCheck(data);

			// Sound
			AudioManager.Instance.PlaySetEquipment();

			Account.Instance.Achievements = Convert.ToInt32(JSONObject["achievementPoints"]);
			LineupManager.Instance.RefreshMenuAlerts();
		}
		else
		{
			var JSONObject = data as Dictionary<string, object>;
			// Every failed request in this class reports through the same ServerError call, with
			// code 0 and no auth handling.
			ErrorHandler.Instance.ServerError(0, JSONObject, null, ErrorHandler.auth_type.none);
		}
	}
	
	private void OnAppealDone(bool success, object data)
	{
        if (success)
		{
			Dictionary<string, object> JSONObject = data as Dictionary<string, object>;

			Dictionary<string, object> cardData = JSONObject["card"] as Dictionary<string, object>;
			
			// The "card" object is expected to hold "sanctioned", "redCard" and "yellowCards"; a
			// missing key throws.
			int newSanctioned = Convert.ToInt32(cardData["sanctioned"]);
			bool newRedCard = (bool)cardData["redCard"];
			int newYellowCards = Convert.ToInt32(cardData["yellowCards"]);
			
			// Chooses the message by comparing the new count with the stored one. For example,
			// with 3 stored, 0 gives full success, 1 gives partial success and 3 gives the error
			// warning. SetAppeal is called only in the partial and unchanged branches.
			if (newSanctioned == 0)
			{
				WarningPopupBehaviour.Instance.Show(Localization.Instance.Get(APPEAL_SUCCESS_TOTAL_TITLE_KEY, Localization.StringModifier.TO_UPPER), 
				                                    Localization.Instance.Get(APPEAL_SUCCESS_TOTAL_KEY), 
				                                    WarningPopupBehaviour.warning_severity_t.info, null, null);
			}
			else if (newSanctioned < mPlayer.MyPlayer.Condition.NumSanctioned)
			{
				WarningPopupBehaviour.Instance.Show(Localization.Instance.Get(APPEAL_SUCCESS_PARTIAL_TITLE_KEY, Localization.StringModifier.TO_UPPER), 
				                                    Localization.Instance.Get(APPEAL_SUCCESS_PARTIAL_KEY), 
				                                    WarningPopupBehaviour.warning_severity_t.info, null, null);
					mPlayer.SetAppeal();
			}
			else
			{
				WarningPopupBehaviour.Instance.Show(Localization.Instance.Get(APPEAL_ERROR_TITLE_KEY, Localization.StringModifier.TO_UPPER), 
				                                    Localization.Instance.Get(APPEAL_ERROR_KEY), 
				                                    WarningPopupBehaviour.warning_severity_t.warning, null, null);
					mPlayer.SetAppeal();
			}
			
			mPlayer.MyPlayer.Condition.NumSanctioned = newSanctioned;
			mPlayer.MyPlayer.Condition.RedCard = newRedCard;
			mPlayer.MyPlayer.Condition.YellowCards = newYellowCards;

			mPlayer.RefreshCondition();

			// Calculate attacking and defense values
			SetAttackAndDefenseValues();

			// Update UI
			Sanctioned = newSanctioned;

			// The server's credits, achievement points and lawyer counts replace the local ones;
			// setting Lawyers presumably raises LawyerChange, which updates the counter text.
			Account.Instance.Credits = Convert.ToInt32(JSONObject["credits"]);

			Account.Instance.Achievements = Convert.ToInt32(JSONObject["achievementPoints"]);
			Account.Instance.Lawyers = Convert.ToInt32(JSONObject["lawyer"]);

			// Check for rewards
			RewardsNotificationManager.Instance.RewardsConsecutionCheck(data);

			// Marks the lineup as changed so the lineup manager treats this as a modification.
			LineupManager.Instance.PlayerSwitchMade = true;
			LineupManager.Instance.RefreshMenuAlerts();
		}
		else
		{
			var JSONObject = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, JSONObject, null, ErrorHandler.auth_type.none);
		}
	}

	private void OnRecoverDone(bool success, object data)
	{
        if (success)
		{
			Dictionary<string, object> JSONObject = data as Dictionary<string, object>;
			
			Dictionary<string, object> cardData = JSONObject["card"] as Dictionary<string, object>;
			
			// Follows the same three-way choice as OnAppealDone: 0 is full success, a count below
			// the stored one is partial, anything else is the warning. SetHealing is called only
			// in the last two cases.
			int newInjured = Convert.ToInt32(cardData["injured"]);

			if (newInjured == 0)
			{
				WarningPopupBehaviour.Instance.Show(Localization.Instance.Get(RECOVER_SUCCESS_TOTAL_TITLE_KEY, Localization.StringModifier.TO_UPPER),
				                                    Localization.Instance.Get(RECOVER_SUCCESS_TOTAL_KEY),
				                                    WarningPopupBehaviour.warning_severity_t.info,
				                                    null, null);
			}
			else if (newInjured < mPlayer.MyPlayer.Condition.Injured)
			{
				WarningPopupBehaviour.Instance.Show(Localization.Instance.Get(RECOVER_SUCCESS_PARTIAL_TITLE_KEY, Localization.StringModifier.TO_UPPER),
				                                    Localization.Instance.Get(RECOVER_SUCCESS_PARTIAL_KEY),
				                                    WarningPopupBehaviour.warning_severity_t.info,
				                                    null, null);
				mPlayer.SetHealing();
			}
			else
			{
				WarningPopupBehaviour.Instance.Show(Localization.Instance.Get(RECOVER_ERROR_TITLE_KEY, Localization.StringModifier.TO_UPPER),
				                                    Localization.Instance.Get(RECOVER_ERROR_KEY),
				                                    WarningPopupBehaviour.warning_severity_t.warning,
				                                    null, null);
				mPlayer.SetHealing();
			}

			// Written only after the comparison above, so the branch sees the old injury count.
			mPlayer.MyPlayer.Condition.Injured = newInjured;
			mPlayer.RefreshCondition();

			// Calculate attacking and defense values
			SetAttackAndDefenseValues();

			Injured = newInjured;

			Account.Instance.Credits = Convert.ToInt32(JSONObject["credits"]);
			Account.Instance.Achievements = Convert.ToInt32(JSONObject["achievementPoints"]);
			Account.Instance.Medics = Convert.ToInt32(JSONObject["medic"]);

			// Check for rewards
			RewardsNotificationManager.Instance.RewardsConsecutionCheck(data);
			
			LineupManager.Instance.PlayerSwitchMade = true;
			LineupManager.Instance.RefreshMenuAlerts();
		}
		else
		{
			var JSONObject = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, JSONObject, null, ErrorHandler.auth_type.none);
		}
	}

	/// <summary>
	/// Floors the base progress values, optionally halved, and then adds whole-number equipment
	/// bonuses. For example, attack 57.8 with a +5 item gives 57 + 5 = 62 in green, and with
	/// handicap it gives 28 + 5 = 33.
	/// </summary>
	private void SetAttackAndDefenseValues(bool handicap = false)
	{
		string equipmentId = mPlayer.MyPlayer.Condition.EquipmentId;
		
		float attackValue = mPlayer.MyPlayer.Card.ProgressValues.AttackValue * (handicap ? WRONG_POSITION_FACTOR : 1f);
		float defenseValue = mPlayer.MyPlayer.Card.ProgressValues.DefenseValue * (handicap ? WRONG_POSITION_FACTOR : 1f);
		
		
		// Calc attack and defense
		int attack = Mathf.FloorToInt(attackValue);
		int defense = Mathf.FloorToInt(defenseValue);
		
		bool changeAttackColor = false;
		bool changeDefenseColor = false;
		
		// A non-empty id is assumed to resolve to a card; a null lookup result would throw on the
		// next access.
		if (!string.IsNullOrEmpty(equipmentId))
		{
			EquipmentCard equipmentCard = CacheBehaviour.Instance.GetEquipmentCard(equipmentId);
			
			// Only positive bonuses add to a stat and turn it green; zero or negative bonuses
			// leave the stat and its white colour unchanged.
			if (equipmentCard.AttackValue > 0)
			{
				attack += equipmentCard.AttackValue;
				changeAttackColor = true;
			}
			
			if (equipmentCard.DefenseValue > 0)
			{
				defense += equipmentCard.DefenseValue;
				changeDefenseColor = true;
			}
		}
		
		SetAttack(attack, changeAttackColor);
		SetDefense(defense, changeDefenseColor);
	}

	private void OnMedicChange(int medics)
	{
		Medics = medics;
	}
	
	private void OnLawyerChange(int lawyers)
	{
		Lawyers = lawyers;
	}

	private void Appeal(bool isVideoReward)
	{
		// The trading card id names the player on the server; OnAppealDone handles both success
		// and failure.
		BackendRequests.Appeal(mPlayer.MyPlayer.Condition.IdTradingCard, isVideoReward, OnAppealDone); 
	}

	private void Recover(bool isVideoReward)
	{
		BackendRequests.Recover(mPlayer.MyPlayer.Condition.IdTradingCard, isVideoReward, OnRecoverDone);
	}

	private void OnGetEquipmentsDone(bool success, object data)
	{
		if (success)
		{
			Dictionary<string, object> JSONObject = (Dictionary<string, object>)data;
			
			// Replaces the list reference; a null result here would make ShowEquipments throw once
			// it stops waiting.
			mEquipmentsData = JSONObject["equipments"] as List<object>;
			mDataLoaded = true;
		}
		else
		{
			var JSONObject = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, JSONObject, null, ErrorHandler.auth_type.none);
		}
	}

	private IEnumerator ShowEquipments()
	{
		// Waits a frame at a time for the first inventory fetch, which Start begins, to succeed.
		while(!mDataLoaded)
		{
			yield return null;
		}

		// i walks every inventory entry, while j counts only the shown ones, so the pool is filled
		// from slot 0 upward with no gaps.
		for(int i = 0, j = 0; i < mEquipmentsData.Count; i += 1)
		{
			var equipmentsData = mEquipmentsData[i];
            var equipmentObject = equipmentsData as Dictionary<string, object>;

			int quantity = Convert.ToInt32(equipmentObject["q"]);
			string equipmentId = equipmentObject["i"] as string;

			EquipmentCard card = CacheBehaviour.Instance.GetEquipmentCard(equipmentId);

			// Skips entries with zero quantity and cards meant for another position; cards marked
			// ALL match every player.
			if(quantity > 0)
			{
				if(card.Position == mPlayer.MyPlayer.Card.Position || card.Position == AbstractCard.Position_t.ALL)
				{
					// Reuses an existing pooled item when one is free, and only creates a new one
					// once the pool runs out. Pool entries past j stay hidden from the preceding
					// HideEquipments call.
					if(j < mEquipmentItems.Count)
					{
						mEquipmentItems[j].Init(card, quantity);
						mEquipmentItems[j].Show();
					}
					else
					{
						AddEquipment(card, quantity);
					}
					j += 1;
				}
			}
		}
	}

	private void AddEquipment(EquipmentCard equipmentCard, int quantity)
	{
		// A null result is ignored, so that entry is not shown.
		var di = EquipmentItemBehaviour.InstantiateNew(equipmentCard, quantity, equipmentsContent);
		
		if(di != null)
		{			
			mEquipmentItems.Add(di);
			// Subscribed once per pooled item, so clicking an item always goes to UseEquipment for
			// the card it holds at that moment.
			di.EquipmentSelected += ShowEquipmentInfo;
			di.Show();
		}
	}

	private void HideEquipments()
	{
		for (int i = 0; i < mEquipmentItems.Count; i++)
		{
			mEquipmentItems[i].Hide();
		}
	}
	
	private void ShowEquipmentInfo(EquipmentItemBehaviour equipment)
	{
		UseEquipment(equipment.Card);
	}

	private void UseEquipment(EquipmentCard equipment)
	{
		// A null id means nothing is equipped, and the request is sent without asking.
		if(mPlayer.MyPlayer.Condition.EquipmentId == null)
		{
			BackendRequests.UseEquipment(mPlayer.MyPlayer.Condition.IdTradingCard, equipment.Id, OnUseEquipmentDone);
		}
		else
		{
			string title = Localization.Instance.Get(PLAYER_EQUIPATION_WARNING_TITLE);
			
			// Equipping the same item again only shows an info message. A different item asks for
			// confirmation, and only the confirm callback sends the request; cancelling does
			// nothing.
			if(mPlayer.MyPlayer.Condition.EquipmentId == equipment.Id)
			{			
				string message = Localization.Instance.Get(PLAYER_SAME_EQUIPATION_MESSAGE);
				WarningPopupBehaviour.Instance.Show(title, message, WarningPopupBehaviour.warning_severity_t.info, null, null);
			}
			else
			{
				string message = Localization.Instance.Get(PLAYER_ALREADY_EQUIPED_MESSAGE);
				WarningPopupBehaviour.Instance.Show(title, message, WarningPopupBehaviour.warning_severity_t.warning, delegate () {
					BackendRequests.UseEquipment(mPlayer.MyPlayer.Condition.IdTradingCard, equipment.Id, OnUseEquipmentDone);
				}, delegate () { });
			}
		}
	}

	private void UpdateEquipmentData(List<object> equipmentsData)
	{
        // Refills the existing list in place rather than replacing the reference.
        mEquipmentsData.Clear();
        mEquipmentsData.AddRange(equipmentsData);

		// Hides every pooled item before the rebuild, so items that no longer qualify do not stay
		// visible.
		HideEquipments();
		StartCoroutine(ShowEquipments());
	}

	private void DrawStars(int cardLevel)
	{
		// Three levels per grade: 0 to 2 are bronze, 3 to 5 silver and 6 to 8 gold. A level of 9
		// or more indexes past the three grades and throws.
		int gradeIndex = cardLevel / 3;

		Sprite[] gradeSprites = starSprites[gradeIndex];

		// For example, level 5 gives grade 1 (silver) and 5 % 3 = 2, so the first two images get
		// sprite 1 and the rest get sprite 0.
		int starFacingUp = cardLevel % 3;

		for(int i = 0; i < starImages.Length; i += 1)
		{
			if(i < starFacingUp)
			{
				starImages[i].sprite = gradeSprites[1];
			}
			else
			{
				starImages[i].sprite = gradeSprites[0];
			}
		}
	}
}
