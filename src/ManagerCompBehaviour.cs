/*
 * Fills the manager screen from the Account singleton: team name, crest, level and experience,
 * resources and achievement statistics. Each value goes through a write-only property that formats
 * it into its UI element. Init runs only from Start, so Show and Hide just toggle the object and
 * do not re-read the account. The scroll handler toggles the up and down arrows from the vertical
 * scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/*
	===========================================================================
	CLASE ManagerCompBehaviour
	===========================================================================
	Componente de gestión de la escena de Manager.
*/
public class ManagerCompBehaviour : MonoBehaviour
{
    #region INSPECTOR VARIABLES
    /// <summary>
    /// Hint arrows toggled by OnScrollValueChanged.
    /// </summary>
    [SerializeField] private GameObject topArrow;
    [SerializeField] private GameObject botArrow;
    // Resources
    [SerializeField] private UnityEngine.UI.Text userName;
    [SerializeField] private CrestVisualBehaviour visualCrest;
    [SerializeField] private UnityEngine.UI.Text level;
    [SerializeField] private UnityEngine.UI.Text xp;
    [SerializeField] private UnityEngine.UI.Text xpNext;
    [SerializeField] private UnityEngine.UI.Slider xpProgress;
    [SerializeField] private UnityEngine.UI.Text teamRate;
    [SerializeField] private UnityEngine.UI.Text formation;
    [SerializeField] private UnityEngine.UI.Image tactic;
    [SerializeField] private UILocalize tacticName;
    [SerializeField] private LineUpBehaviour lineUp;
    [SerializeField] private UnityEngine.UI.Text credits;
    [SerializeField] private UnityEngine.UI.Text trainningPoints;
    [SerializeField] private UnityEngine.UI.Text tickets;
    [SerializeField] private UnityEngine.UI.Text energyDrinks;
    [SerializeField] private UnityEngine.UI.Text cardCredits;

    // Achievements
    [SerializeField] private UnityEngine.UI.Text achievements;
    [SerializeField] private UnityEngine.UI.Text legend;
    [SerializeField] private UnityEngine.UI.Text trophies;
    [SerializeField] private UnityEngine.UI.Text album;
    [SerializeField] private UnityEngine.UI.Text winRate;
    [SerializeField] private UnityEngine.UI.Text game;
	#endregion

	#region PRIVATE CONSTANTS
    /// <summary>
    /// Thresholds on the scroll y value. At 0.97 only the bottom arrow shows, at 0.5 both show, and
    /// at 0.02 only the top arrow shows.
    /// </summary>
    private const float SCROLL_TOP_LIMIT = 0.95f;
    private const float SCROLL_BOT_LIMIT = 0.05f;

    private const string CHANGE_NAME_GUEST_TITLE = "change_name_guest_title";
    private const string CHANGE_NAME_GUEST_MSG = "change_name_guest_msg";

	#endregion

	#region UNITY CALLBACKS
	// Use this for initialization
    void Start()
    {
        // Start runs once per component, so the screen holds the account values read at that
        // moment.
        Init();
    }
    #endregion

	#region PROPERTIES

    #region SEND
    // Resources
    public string TeamName
    {
        set { userName.text = value; }
    }

    public int Level
    {
        set { level.text = value.ToString(); }
    }

    public int Xp
    {
        set { xp.text = value.ToString(); }
    }

    public int XpNext
    {
        set { xpNext.text = value.ToString(); }
    }

    public float XpProgress
    {
        // The slider takes Account.XpProgress directly, so that value must fit the slider's range.
        set { xpProgress.value = value; }
    }

    public int TeamRate
    {
        set { teamRate.text = value.ToString(); }
    }

    public string Formation
    {
        set { formation.text = value; }
    }

    public int Tactic
    {
        set
        {
            // Both lookups use the tactic number. For example, 3 gives the localization key
            // "tactic_3" and the dictionary key "3", which must exist in the cached tactics.
            tacticName.Key = "tactic_" + value;
            tactic.sprite = CacheBehaviour.Instance.tacticsDictionary.Dictionary[value.ToString()];
        }
    }

    public List<Player> LineUp
    {
        // The list is passed on to LineUpBehaviour.Init, which draws the players.
        set { lineUp.Init(value); }
    }

    public int Credits
    {
        set { credits.text = value.ToString(); }
    }

    public int TrainningPoints
    {
        set { trainningPoints.text = value.ToString(); }
    }

    public int Tickets
    {
        set { tickets.text = value.ToString(); }
    }

    public int EnergyDrinks
    {
        set { energyDrinks.text = value.ToString(); }
    }

    public int CardCredits
    {
        set { cardCredits.text = value.ToString(); }
    }

    // Achievements
    public int Achievements
    {
        set { achievements.text = value.ToString(); }
    }

    public int Story
    {
        // Shown as a percentage, for example 40 becomes "40%".
        set { legend.text = value.ToString() + "%"; }
    }

    public int Trophies
    {
        set { trophies.text = value.ToString(); }
    }

    public int Album
    {
        set { album.text = value.ToString(); }
    }

    public int WinRate
    {
        // Same percent formatting as Story.
        set { winRate.text = value.ToString() + "%"; }
    }

    public int Games
    {
        set { game.text = value.ToString(); }
    }
    #endregion

    #endregion


	#region PUBLIC METHODS

    #region HANDLERS
    public void OnScrollValueChanged(Vector2 scroll)
    {
        // Each arrow shows while there is still content to scroll toward its side.
        topArrow.SetActive((scroll.y < SCROLL_TOP_LIMIT));
        botArrow.SetActive((scroll.y > SCROLL_BOT_LIMIT));
    }

    /*
		================
		Show
		================
		Muestra el componente
		*/
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /*
	================
	Hide
	================
	Oculta el componente
	*/
    public void Hide()
    {
        gameObject.SetActive(false);
    }

	/*
	================
	OnToggleChange
	================
	Evento disparado al cambiar a la escena del Manager
	*/
    public void OnToggleChange(bool value)
    {
        if (value)
            Show();
        else
            Hide();
    }

	/*
	================
	OnCrestClicked
	================
	Lanza la escena de creación del escudo del equipo
	*/
    public void OnCrestClicked()
    {
        ScenesManagerBehaviour.Instance.GoToCreateCrestScene();
    }

    #endregion

    #endregion

	#region PRIVATE METHODS

	#region INIT
    /*
	================
	Init
	================
	Construye el mánager player
	*/
    private void Init()
    {
        // Resources
        TeamName = Account.Instance.TeamName;
        // The crest is drawn by the crest component from the account's crest data rather than
        // through a property.
        visualCrest.DrawCrest(Account.Instance.Crest);
        Level = Account.Instance.Level;
        Xp = Account.Instance.Xp;
        // Unlike the other values, the next-level target comes from Util and not straight from
        // Account.
        XpNext = Util.GetNextLevelProgress();
        XpProgress = Account.Instance.XpProgress;
        TeamRate = Account.Instance.TeamRate;
        Formation = Account.Instance.Formation;
        Tactic = Account.Instance.Tactic;
        LineUp = Account.Instance.LineUp;
        Credits = Account.Instance.Credits;
        TrainningPoints = Account.Instance.TrainningPoints;
        Tickets = Account.Instance.Tickets;
        EnergyDrinks = Account.Instance.EnergyDrinks;
        CardCredits = Account.Instance.CardCredits;

        // Achievements
        Achievements = Account.Instance.Achievements;
        Story = Account.Instance.Story;
        Trophies = Account.Instance.Trophies;
        Album = Account.Instance.Album;
        WinRate = Account.Instance.WinRate;
        Games = Account.Instance.Games;
    }
    #endregion

    #endregion
}
