/*
 * Shows the level-up popup for one LevelUp record and applies its gains to the shared Account
 * singleton while it fills in the UI. Show first raises max training points and max quality, so
 * the totals it prints already include the increments. It then passes each reward through setters
 * that switch panels on or off and update labels. The hasStadium and hasReward flags those setters
 * leave behind decide which clip Accept and ContinueAnimation play, and Accept reports completion
 * to LevelUpQueueBehaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;

public class LevelUpPopupBehaviour : MonoBehaviour {

	#region Keys

	/// <summary>
	/// Localization keys for the helper descriptions; the Reward setter picks one by the unlocked
	/// item.
	/// </summary>
	private const string SCOUT_DESC_KEY			= "scout_description";
 	private const string MEDIC_DESC_KEY			= "medical_description";
 	private const string LAWYER_DESC_KEY		= "layer_description";
 	private const string FIELD_ASSISTANT_DESC_KEY = "fieldAssitan_description";
	
	#endregion

	#region Fields

	[SerializeField] private Text level;
	[SerializeField] private Text stadiumName;
	[SerializeField] private Image stadiumSprite;
	[SerializeField] private Text tickets;
	[SerializeField] private Text energyDrinks;
	[SerializeField] private Text envelopes;
	[SerializeField] private Text teamValue;
	[SerializeField] private Text teamValueIncrement;
    [SerializeField] private Text trainingPoints;
    [SerializeField] private Text trainingPointsIncrement;
	[SerializeField] private GameObject medicPanel;
	[SerializeField] private GameObject lawyerPanel;
	[SerializeField] private GameObject scoutPanel;
	[SerializeField] private GameObject fieldAssistantPanel;

	//competition unlocking
	[SerializeField] private GameObject friendsPanel;
	[SerializeField] private GameObject rankingPanel;
	[SerializeField] private GameObject superCupPanel;
	[SerializeField] private GameObject stadiumPanel;

	[SerializeField] private Text medicAmountLabel;
	[SerializeField] private Text lawyerAmountLabel;
	[SerializeField] private Text scoutAmountLabel;
	[SerializeField] private Text fieldAssistantAmountLabel;

    [SerializeField] Animator levelUpAnimator;
    [SerializeField] AnimationClip noStadiumInAnimation;
    [SerializeField] AnimationClip stadiumInAnimation;

    [SerializeField] AnimationClip noStadiumAcceptAnimation;
    [SerializeField] AnimationClip stadiumAcceptAnimation;

    const int MAX_COMPETITION_POINTS = 1800;
   	const int MAX_TRAINING_POINTS = 750;

	#endregion
 
	#region Properties

    /// <summary>
    /// Holds the first instance to run Awake; any later copy destroys its own GameObject.
    /// </summary>
    static LevelUpPopupBehaviour mInstance;

	/// <summary>
	/// Set by the Stadium and Reward setters during Show, and read later by Accept and
	/// ContinueAnimation to choose between the stadium and no-stadium clips.
	/// </summary>
	bool hasStadium;
 	bool hasReward;
 	int numAssistants;
 	/// <summary>
 	/// Filled only when an item reward is applied; ShowHelperInfo passes them on to the helper info
 	/// popup.
 	/// </summary>
 	string currentHelperName;
 	string currentHelperDescription;
 	string currentHelperSprite;

 	int mLevel;

	/// <summary>
	/// Setting the level also writes it to the level label.
	/// </summary>
	private int Level {
		get {
			return mLevel;
		}
		set {
			mLevel = value;
			level.text = value + "";
		}
	}
	
	/// <summary>
	/// A value of zero or less hides the label's parent row; 3 shows the row with "+3".
	/// EnergyDrinks and Envelopes below follow the same rule.
	/// </summary>
	private int Tickets {
		set {
			tickets.transform.parent.gameObject.SetActive(value > 0);
			tickets.text = "+" + value;
		}
	}

	private int EnergyDrinks {
		set {
			energyDrinks.transform.parent.gameObject.SetActive(value > 0);
			energyDrinks.text = "+" + value;
		}
	}

	private int Envelopes {
		set {
			envelopes.transform.parent.gameObject.SetActive(value > 0);
			envelopes.text = "+" + value;
		}
	}

 	/// <summary>
 	/// Zero means no stadium and leaves the panel untouched. Any other value is looked up as a
 	/// stadium card, its Sprite is used as the key into the stadium sprite dictionary, and
 	/// Account.CurrentStadium is switched to the card's Num.
 	/// </summary>
 	private int Stadium {
	 	set {
	 		hasStadium = (value != 0);
	 		if (hasStadium) {
	 			StadiumCard stadiumCard = CacheBehaviour.Instance.GetStadiumCard(value);
	 			stadiumName.text = stadiumCard.Name;
	 			stadiumSprite.sprite = CacheBehaviour.Instance.stadiumsDictionary.Dictionary[stadiumCard.Sprite];
	 			Account.Instance.CurrentStadium = stadiumCard.Num;    
	 			stadiumPanel.SetActive(true);
	 		}
	 }
 	}
    #endregion
 
    #region Mono

    /// <summary>
    /// The first instance registers itself and calls Hide, which turns off every panel and the
    /// popup itself.
    /// </summary>
    void Awake() {
		if (mInstance == null) {
			mInstance = this;
			Hide();
		} else {
			Destroy(gameObject);
		}
	}

	#endregion

	#region Instance

	public static LevelUpPopupBehaviour Instance {
		get { return mInstance; }
	}

	#endregion

	#region Public methods

	/// <summary>
   	/// This method mutates the Account and the UI, but does not save any data to the BD. Call it only on "confirm" action.
   	/// </summary>
   	public void Show(LevelUp levelUp) {
 		// The increments go into the Account before the labels below read the totals; with max
 		// quality 100 and an increment of 5, teamValue shows 105 and teamValueIncrement shows
 		// "+5".
 		Account.Instance.MaxTrainingPoints += levelUp.TrainingPointsIncrement;
 		Account.Instance.MaxQuality += levelUp.QualityIncrement;
 
 		Tickets = levelUp.Tickets;
		EnergyDrinks = levelUp.EnergyDrinks;
 		Level = levelUp.Level;
 		Envelopes = levelUp.Envelopes;
 
		// Stadium must run before Reward, because any non-null reward turns the stadium panel back
		// off.
		Stadium = levelUp.StadiumNum;
 		
		// Must be set before Reward, whose item branch reads numAssistants to add helpers and fill
		// the amount label.
		numAssistants = levelUp.Assistants;
 
		Reward = levelUp.Reward;
 		teamValue.text = Account.Instance.MaxQuality.ToString();
 		trainingPoints.text = Account.Instance.MaxTrainingPoints.ToString();
 
 		teamValueIncrement.text = "+" + levelUp.QualityIncrement.ToString();
 		trainingPointsIncrement.text = "+" + levelUp.TrainingPointsIncrement.ToString();
 
		gameObject.SetActive(true);
        AudioManager.Instance.PlayLevelUp();
	}

 	/// <summary>
 	/// Resets every unlock panel, the stadium one included, so the next popup starts with none of
 	/// them visible.
 	/// </summary>
 	public void Hide() {
 		friendsPanel.SetActive(false);
 		rankingPanel.SetActive(false);
 		superCupPanel.SetActive(false);    
 		medicPanel.SetActive(false);
 		lawyerPanel.SetActive(false);
 		scoutPanel.SetActive(false);
 		fieldAssistantPanel.SetActive(false);
 		stadiumPanel.SetActive(false);    
 		gameObject.SetActive(false);
 	}

	/// <summary>
   	/// Saves changes to the DB. Call this function on "confirm" action.
   	/// </summary>
   	public void Accept() {
        // The stadium clip plays whenever either a stadium or a reward was shown.
        if (hasStadium || hasReward) {
            levelUpAnimator.Play(stadiumAcceptAnimation.name);
        } else {
            levelUpAnimator.Play(noStadiumAcceptAnimation.name);
        }

        // LevelUpProcessed is called while IsProcessingLevelUp is still true; the flag is cleared
        // only afterwards.
        LevelUpQueueBehaviour.Instance.LevelUpProcessed();
   		LevelUpQueueBehaviour.Instance.IsProcessingLevelUp = false;
   	}

    /// <summary>
    /// Picks the intro clip by the same stadium-or-reward rule that Accept uses.
    /// </summary>
    public void ContinueAnimation() {
        if (hasStadium || hasReward) {
            levelUpAnimator.Play(stadiumInAnimation.name);
        } else {
            levelUpAnimator.Play(noStadiumInAnimation.name);
        }
    }

    /// <summary>
    /// Does nothing unless an item reward has set a helper name.
    /// </summary>
    public void ShowHelperInfo() {
 		if (!string.IsNullOrEmpty(currentHelperName)) {
 			HelperInfoPopupBehaviour.Instance.Show(currentHelperName, currentHelperDescription, currentHelperSprite);
 		}
 	}

	#endregion

	#region LevelUp

 	/// <summary>
 	/// This is a setter that changes the UI and also the Account.
 	/// </summary>
 	/// <value>The reward.</value>
 	LevelUnlockReward.LevelUnlockRewardTypeBase Reward {
 		// A null reward only clears hasReward. A competition reward is recognised by its exact
 		// type and shows just the panel matching its competition. Any other reward is treated as
 		// an item unlock: the matching helper panel is shown, numAssistants is added to that
 		// helper count in the Account, and the label reads "x3" for 3.
 		set {
 			hasReward = (value != null);
 			if (hasReward) {
 				// has a competition unlock
 				if (value != null && value.GetType() == typeof(LevelUnlockReward.LevelUnlockRewardTypeCompetition))
 				{
 					Enums.Competition_t competitionUnlock = ((LevelUnlockReward.LevelUnlockRewardTypeCompetition)value).CompetitionUnlock;
 					friendsPanel.SetActive(competitionUnlock == Enums.Competition_t.FRIEND);                
 					rankingPanel.SetActive(competitionUnlock == Enums.Competition_t.RANKING);                
 					superCupPanel.SetActive(competitionUnlock == Enums.Competition_t.SUPERCUP);
 					stadiumPanel.SetActive(false);
 					// comp. unlock is already saved in the server, we don't need to save a second time.
 				} else { // has an item unlock
 					Enums.ShopItem_t unlockItem = ((LevelUnlockReward.LevelUnlockRewardTypeItem) value).HelperUnlock;
	 				if (unlockItem == Enums.ShopItem_t.MEDIC) {
 						medicPanel.SetActive(true);
 						medicAmountLabel.text = "x" + numAssistants;
 						Account.Instance.Medics += numAssistants;
 						currentHelperDescription = Localization.Instance.Get(MEDIC_DESC_KEY);
 					} else if (unlockItem == Enums.ShopItem_t.LAWYER) {
 						lawyerPanel.SetActive(true);
 						lawyerAmountLabel.text = "x" + numAssistants;
 						Account.Instance.Lawyers += numAssistants;
 						currentHelperDescription = Localization.Instance.Get(LAWYER_DESC_KEY);
 					} else if (unlockItem == Enums.ShopItem_t.SCOUT) {
 						scoutPanel.SetActive(true);
 						scoutAmountLabel.text = "x" + numAssistants;
 						Account.Instance.Scouts += numAssistants;
 						currentHelperDescription = Localization.Instance.Get(SCOUT_DESC_KEY);
 					} else if (unlockItem == Enums.ShopItem_t.FIELD_ASSISTANT) {
 						fieldAssistantPanel.SetActive(true);
 						fieldAssistantAmountLabel.text = "x" + numAssistants;
 						Account.Instance.FieldAssistants += numAssistants;
 						currentHelperDescription = Localization.Instance.Get(FIELD_ASSISTANT_DESC_KEY);
 					}
 					// The item enum name is the localization key for the upper-cased helper name,
 					// and it is used unchanged as the sprite key.
 					currentHelperName = Localization.Instance.Get(unlockItem.ToString(), Localization.StringModifier.TO_UPPER);
					currentHelperSprite = unlockItem.ToString();
 					
 					stadiumPanel.SetActive(false);
 				}
 			}
		}
	}
	#endregion
}
