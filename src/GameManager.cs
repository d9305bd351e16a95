/*
 * Runs the match presentation screen as a singleton. Awake finds child objects by fixed names.
 * Start reads the stored GameInfoStore, fills the two team headers with the user on the home side,
 * leaves the tactic cards face down, and works out which tactic wins. The public methods are
 * called from outside, for example by HeaderBehaviour, to reveal the cards, play clips, toggle the
 * scoreboard, field and trapezium, start narration, fade, and produce the result text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	[SerializeField]
	CrestVisualBehaviour team1VisualCrest;
	[SerializeField]
	CrestVisualBehaviour team2VisualCrest;
    public Text team1NameText;
    public Text team2NameText;
    public Text team1ValueText;
    public Text team2ValueText;
    public UILocalize team1TacticName;
    public UILocalize team2TacticName;
    public Image team1TacticImage;
    public Image team2TacticImage;
    public Image flareUpTeam1;
    public Image flareBottomTeam1;
    public Image flareUpTeam2;
    public Image flareBottomTeam2;
    public Image glowCardTeam1;
    public Image glowCardTeam2;
    public AnimationClip formationsAnimClip;
    public AnimationClip exitAnimClip;
    public AnimationClip headerAnimClip;
    public AnimationClip scoreboardAnimClip;
    public string gameScene;
    public FaderBehaviour screenFader;
    public GameObject skipButton;
    public GameObject continueButton;

    [SerializeField]
    Sprite backCardSprite;

    /// <summary>
    /// Only the first instance to wake is kept, and Instance returns it.
    /// </summary>
    static GameManager instance;

    GameInfoStore gameInfo;

    Sprite team1TacticSprite;
    Sprite team2TacticSprite;

    Animator formationsAnim;

    GameObject scoreboardGO;
    GameObject field;
    GameObject trapezium;

    NarrationBehaviour narration;

    Animator exitAnimator;
    Animator headerAnimator;
    Animator scoreboardAnimator;
    Text startGameLabel;

    GameObject cards;
    GameObject sideElements;

    ScoreboardBehaviour scoreboard;

    /// <summary>
    /// 0 when neither tactic wins, otherwise the winning side, 1 or 2.
    /// </summary>
    int tacticWinnerTeam;

    Animator flipCardAnimator;
    bool scoutPopupShown;

    public enum IconType
    {
        INJURY,
        YCARD,
        RCARD,
        CHANGE,
        DYCARD,
        NONE
    }

    public static GameManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (instance == null)
        {
            // The child names below must exist. FindChild returns null otherwise, and the
            // component calls then fail.
            instance = this;

            formationsAnim = transform.FindChild("Header").GetComponent<Animator>();

            scoreboardGO = transform.FindChild("Scoreboard").gameObject;
            startGameLabel = scoreboardGO.transform.FindChild("Mask/Background/StartGameLabel").GetComponent<Text>();
            scoreboard = scoreboardGO.GetComponent<ScoreboardBehaviour>();
            field = transform.FindChild("Field").gameObject;
            trapezium = transform.FindChild("Trapezium").gameObject;

            narration = transform.FindChild("Narration").GetComponent<NarrationBehaviour>();

            exitAnimator = GetComponent<Animator>();
            // The header's own Animator plays the formations clip, while the Animator on its first
            // child plays the header clip.
            headerAnimator = transform.FindChild("Header").GetChild(0).GetComponent<Animator>();
            scoreboardAnimator = scoreboardGO.transform.GetComponent<Animator>();

            cards = transform.FindChild("TacticCards").gameObject;
            sideElements = transform.FindChild("SideElements").gameObject;
        }
        else
        {
            // This destroys only the duplicate component, not its GameObject.
            Destroy(this);
        }
    }

    void Start()
    {
        // StoredMatchInfo must already be set, for example by GameInfoStore.FetchUserInfo, or
        // SetMatchInfo fails.
        gameInfo = InfoStorageManager.Instance.StoredMatchInfo;
        SetMatchInfo();
        startGameLabel.text = Localization.Instance.Get("start_game", Localization.StringModifier.TO_UPPER);

        AudioManager.Instance.PlaySeeMatch();
        
        LoadingPopupBehaviour.Instance.Hide(false);
    }

    /// <summary>
    /// Shows the tactic sprites cached by ShowValues in place of the card back.
    /// </summary>
    public void ChangeCards()
    {
        team1TacticImage.sprite = team1TacticSprite;
        team2TacticImage.sprite = team2TacticSprite;
        team1TacticName.gameObject.SetActive(true);
        team2TacticName.gameObject.SetActive(true);
    }

    public void PlayFormationsAnim()
    {
        formationsAnim.Play(formationsAnimClip.name);
    }

    public void ActivateScoreboard(bool active)
    {
        scoreboardGO.SetActive(active);
        field.SetActive(active);
        trapezium.SetActive(active);
    }

    public void StartNarration()
    {
        narration.StartNarration();
    }

    public void FadeToBlack(float time, System.Action onDone = null)
	{
        screenFader.FadeOut(time, onDone);
	}

	public void FadeIn(float time, System.Action onDone = null)
	{
        screenFader.FadeIn(time, onDone);
	}

    public void ExitElementsAnim()
    {
        exitAnimator.enabled = true;
        // Layer -1 and normalized time 0 restart the exit clip from its start on every call.
        exitAnimator.Play(exitAnimClip.name, -1, 0);
    }

    public void PlayHeaderAnimAt(bool play, float time = 0)
    {
        if (play)
        {
            headerAnimator.Play(headerAnimClip.name);
        }
        else
        {
            // When play is false, time is a normalized position, so 0.5 means halfway. The header
            // jumps there and then playback is stopped.
            headerAnimator.Play(headerAnimClip.name, -1, time);
            headerAnimator.StopPlayback();
        }
    }

    public void SetHalfTimeScoreboard()
    {
        trapezium.SetActive(true);
        // Resets the scoreboard clip to its start and swaps the label to the second-half text.
        scoreboardAnimator.Play(scoreboardAnimClip.name, -1, 0);
        scoreboardAnimator.StopPlayback();
        startGameLabel.text = Localization.Instance.Get("lbl_secondTime", Localization.StringModifier.TO_UPPER);
    }

    public void ActivateTrapezium(bool active)
    {
        trapezium.SetActive(active);
    }

    public void ActiveCardGlows()
    {
        // With no tactic winner the glows keep their current state. Otherwise only the winner's
        // flares and glow are enabled.
        if(tacticWinnerTeam != 0)
        {
            flareUpTeam1.enabled = (tacticWinnerTeam == 1);
            flareBottomTeam1.enabled = (tacticWinnerTeam == 1);
            glowCardTeam1.enabled = (tacticWinnerTeam == 1);
            flareUpTeam2.enabled = (tacticWinnerTeam == 2);
            flareBottomTeam2.enabled = (tacticWinnerTeam == 2);
            glowCardTeam2.enabled = (tacticWinnerTeam == 2);
        }
    }

    public void HideAfterGame()
    {
        field.SetActive(false);
        trapezium.SetActive(false);
        cards.SetActive(false);
        sideElements.SetActive(false);
        narration.gameObject.SetActive(false);
    }

    /// <summary>
    /// matchResult[0] is team 1 and matchResult[1] is team 2, and they are reordered so that "home"
    /// is the user. For example, an away user with [2, 1] gives home 1, away 2, which is a defeat.
    /// </summary>
    public string MatchResult(int[] matchResult)
    {
        string result = Localization.Instance.Get("lbl_draw");
        int home = gameInfo.UserHome ?  matchResult[0] : matchResult[1];
        int away = gameInfo.UserHome ? matchResult[1] : matchResult[0];

        if (home > away)
        {
            // Won is set only on a victory and is never cleared here.
            InfoStorageManager.Instance.StoredMatchInfo.Won = true;
            result = Localization.Instance.Get("lbl_victory");
        }
        else if (home < away)
        {
            result = Localization.Instance.Get("lbl_defeat");
        }

        return result;
    }

    public void GoToLineup()
    {
        // The stored match is cleared before leaving, so the next match screen needs a fresh
        // GameInfoStore.
        InfoStorageManager.Instance.StoredMatchInfo = null;
        ScenesManagerBehaviour.Instance.GoToLineUpScene();
    }

    void SetMatchInfo()
    {
        bool userHome = gameInfo.UserHome;

        Crest team1Crest;
        Crest team2Crest;
        string team1Name;
        string team2Name;
        string team1Value;
        string team2Value;
        int team1Tactic;
        int team2Tactic;

        // Team 1 is always shown on the home side, so the user fills the team 1 slots only when at
        // home.
        if (userHome)
        {
            team1Crest = gameInfo.UserCrest;
            team2Crest = gameInfo.Rival.Crest;

            team1Name = gameInfo.UserTeamName;
            team2Name = gameInfo.Rival.TeamName;

            team1Value = gameInfo.UserTeamValue.ToString();
            team2Value = gameInfo.Rival.TeamRate.ToString();

            team1Tactic = gameInfo.UserTactic;
            team2Tactic = gameInfo.Rival.Tactic;
        }
        else																		
        {
            team1Crest = gameInfo.Rival.Crest;
            team2Crest = gameInfo.UserCrest;

            team1Name = gameInfo.Rival.TeamName;
            team2Name = gameInfo.UserTeamName;

            team1Value = gameInfo.Rival.TeamRate.ToString();
            team2Value = gameInfo.UserTeamValue.ToString();

            team1Tactic = gameInfo.Rival.Tactic;
            team2Tactic = gameInfo.UserTactic;
        }

        tacticWinnerTeam = ResolveTactics(team1Tactic, team2Tactic);

        ShowValues(team1Crest, team1Name, team1Value, team1Tactic, team2Crest, team2Name, team2Value, team2Tactic);

    }

    /// <summary>
    /// Each tactic from 1 to 5 beats exactly two others. For example, 3 against 5 gives 1, 2
    /// against 1 gives 2 because 2 does not beat 1, and equal tactics give 0.
    /// </summary>
    int ResolveTactics(int team1Tactic, int team2Tactic)
    {
        int result = 0;

        if(team1Tactic != team2Tactic)
        {
            bool team1Win = ((team1Tactic == 1) && ((team2Tactic == 2) || (team2Tactic == 3))) ||
                            ((team1Tactic == 2) && ((team2Tactic == 3) || (team2Tactic == 5))) ||
                            ((team1Tactic == 3) && ((team2Tactic == 4) || (team2Tactic == 5))) ||
                            ((team1Tactic == 4) && ((team2Tactic == 1) || (team2Tactic == 2))) ||
                            ((team1Tactic == 5) && ((team2Tactic == 1) || (team2Tactic == 4)));

            result = (team1Win) ? 1 : 2;
        }

        return result;

    }

    void ShowValues(Crest team1Crest, string team1Name, string team1Value, int team1Tactic, Crest team2Crest, string team2Name, string team2Value, int team2Tactic)
    {
        team1VisualCrest.DrawCrest(team1Crest);
        team2VisualCrest.DrawCrest(team2Crest);

        team1NameText.text = team1Name.ToUpper();
        team2NameText.text = team2Name.ToUpper();

        team1ValueText.text = team1Value;
        team2ValueText.text = team2Value;

        team1TacticName.Key = "tactic_" + team1Tactic;
        team2TacticName.Key = "tactic_" + team2Tactic;

        // Sprites are looked up by the tactic number as a string and kept until ChangeCards shows
        // them. Both cards show the back sprite until then.
        team1TacticSprite = CacheBehaviour.Instance.tacticsDictionary.Dictionary[team1Tactic.ToString()];
        team2TacticSprite = CacheBehaviour.Instance.tacticsDictionary.Dictionary[team2Tactic.ToString()];
        
        team1TacticImage.sprite = backCardSprite;
		team2TacticImage.sprite = backCardSprite;


    }
}
