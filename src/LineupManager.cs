/*
 * Singleton controller of the lineup screen. Start fetches the team through TeamStore while a
 * loading popup shows. LoadPlayersCards waits until the data has arrived and OnLoadingScreenOver
 * has fired, then fills the bench, NSummoned and field groups through their managers and plays the
 * intro animation. It also tracks the dragged card for LineUpCard's drop handlers, toggles
 * called-up mode and both benches, and refreshes the four statistic bars. When the screen closes
 * or the scene changes and a switch was made, SaveLineup checks for a goalkeeper and sends all 25
 * player positions to the backend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class LineupManager : MonoBehaviour
{
	/// <summary>
	/// Invoked with the field players as soon as a save starts, before the server answers.
	/// </summary>
	public Action<List<Player>> OnLineupClosed;

	private const string NO_GKP_MESSAGE = "no_gkp_message";
	private const string NO_GKP_TITLE = "no_gkp_title";

	private static LineupManager instance;
	[SerializeField]
	private LineUpStatisticsBehaviour[] statistics;
	[SerializeField]
	private Text energyDrinksLabel;
	[SerializeField]
	private Text lineUpNumTotal;
	[SerializeField]
	private Text teamValue;
	[SerializeField]
	private Text maxTeamValue;
	[SerializeField]
	private GameObject changeArrows;
	[SerializeField]
	private TutorialManager tutorial;
	[SerializeField]
	private MenusButtonBehaviour menusButton;

	public EventSystem eSystem;
	public AnimationClip initAnimation;

	public float scaleTime = .5f;

	private bool cardsLoaded;
	private bool loadingOver;
	private GameObject cardDragged;
	private LineUpCard cDraggedBehaviour;

	/// <summary>
	/// Built by Init once the cards load; FadeChangeArrows reuses it and only swaps the target
	/// scale.
	/// </summary>
	private Hashtable scaleOps;

	private TeamStore playersStore;
	private Animator initAnimator;

	private bool calledUpModeEnabled;

	private bool playerSwitchMade;

	# region Properties

	public static LineupManager Instance {
		get	{
			return instance;
		}
	}

	public GameObject CardDragged {
		get	{
			return cardDragged;
		}
		// A card that shows its player face is turned to its field face, unless called-up mode is
		// on, and whichever bench is raised is hidden. Setting null also clears CDraggedBehaviour.
		set	{
			cardDragged = value;
			if(cardDragged != null) {
				cDraggedBehaviour = cardDragged.GetComponent<LineUpCard>();
				if(cDraggedBehaviour.IsPlayerCardActive && !calledUpModeEnabled) {
					cDraggedBehaviour.IsPlayerCardActive = false;
					if(!BenchManager.Instance.IsBenchDown) {
						BenchManager.Instance.HideBenchDelay();
					} else if(!CalledUpManager.Instance.IsBenchDown) {
						CalledUpManager.Instance.HideBenchDelay();
					}
				}
			} else {
				cDraggedBehaviour = null;
			}
		}
	}

	public LineUpCard CDraggedBehaviour {
		get {
			return cDraggedBehaviour;
		}
	}

	public Text LineUpNumTotal {
		get {
			return lineUpNumTotal;
		}
	}

	public bool CardsLoaded {
		get {
			return cardsLoaded;
		}
		set {
			cardsLoaded = value;
		}
	}

	public bool PlayerSwitchMade {
		get {
			return playerSwitchMade;
		}
		set {
			playerSwitchMade = value;
		}
	}

	# endregion

	# region Unity Lifecycle

	/// <summary>
	/// A second instance destroys its own GameObject and leaves the first as Instance; only the
	/// kept instance subscribes to energy drink changes.
	/// </summary>
	private void Awake()
	{
		if(instance == null) {
			instance = this;
			initAnimator = GetComponent<Animator>();
			Account.Instance.EnergyDrinksChange += OnEnergyDrinksChanged;
		} else {
			Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		Account.Instance.EnergyDrinksChange -= OnEnergyDrinksChanged;
	}

	private void Start()
	{
		// Input stays off until ActivateEvents runs or a load error turns it back on.
		eSystem.enabled = false;
		teamValue.text = Account.Instance.TeamRate.ToString();
		maxTeamValue.text = Account.Instance.MaxQuality.ToString();
		changeArrows.transform.localScale = Vector3.zero;
		playersStore = new TeamStore();
		if(!LoadingPopupBehaviour.Instance.IsShowing) {
			LoadingPopupBehaviour.Instance.Show(false);
		}
		// On success TeamStore sets CardsLoaded before this callback runs, so LoadPlayersCards can
		// proceed.
		playersStore.GetTeamInfo(delegate {
			LoadPlayersCards();
		}, delegate {
			LoadPlayersCardsError();
		});
		energyDrinksLabel.text = Account.Instance.EnergyDrinks.ToString();
		if(menusButton != null) {
			// Lets a scene change from the menu save the lineup first.
			menusButton.RegisterPreChangeSceneAction(SaveLineup);
		}
	}

	# endregion

	# region Public Methods

	public void ToggleField (bool enable)
	{
		FieldManager.Instance.FadeScaleAllField(!enable);
		FieldManager.Instance.FadeScaleFieldCards();
		FadeChangeArrows(enable);
		CalledUpManager.Instance.ShowExternalLabel(enable);
		BenchManager.Instance.ShowExternalLabel(enable);
		AudioManager.Instance.PlayToggleField();
	}

	public void FadeChangeArrows (bool fadeIn)
	{
		Vector3 v3scale = fadeIn ? Vector3.one : Vector3.zero;
		scaleOps["scale"] = v3scale;
		iTween.ScaleTo(changeArrows, scaleOps);
	}

	public void EnableCalledUpMode(bool enable)
	{
		CalledUpManager.Instance.ShowBench(enable);
		ToggleField(enable);
		BenchManager.Instance.ShowBench(enable);
		calledUpModeEnabled = enable;
	}

	public void ActivateEvents ()
	{
		eSystem.enabled = true;
		FieldManager.Instance.InitFadeScaleFieldCards();
		// Invoke finds the method by its name, so DisableAnimator must keep that name.
		Invoke("DisableAnimator", .02f);
	}

	public void HideBenchs()
	{
		// Nothing happens while either bench is moving. With both benches up, called-up mode is
		// switched off; otherwise only the one bench that is up is lowered.
		if(!CalledUpManager.Instance.IsMovingBench && !BenchManager.Instance.IsMovingBench) {
			if(!CalledUpManager.Instance.IsBenchDown && !BenchManager.Instance.IsBenchDown) {
				EnableCalledUpMode(false);
			} else if(!CalledUpManager.Instance.IsBenchDown) {
				CalledUpManager.Instance.HideBench();
			} else if(!BenchManager.Instance.IsBenchDown) {
				BenchManager.Instance.HideBench(false);
			}
		}
	}

	public void ShowCardPopUp (LineUpCard player)
	{
		FieldManager.Instance.SetPlayerToDisplay(player);
		// An index of -1 from FieldManager sends the card to the general player popup instead of
		// the field popup.
		if(FieldManager.Instance.PlayerToDisplayIndex != -1) {
			FieldManager.Instance.ShowFieldPlayerPopup();
		} else {
			PlayerPopupBehaviour.Instance.Show(player, true, true);
		}
	}

	public void OnNextPlayerClicked()
	{
		FieldManager.Instance.ShowNextPlayer();
	}

	public void OnPreviousPlayerClicked()
	{
		FieldManager.Instance.ShowPreviousPlayer();
	}

	public void PlayToggleField ()
	{
		AudioManager.Instance.PlayToggleField();
	}

	public void OnLoadingScreenOver()
	{
		loadingOver = true;
		LoadPlayersCards();
	}

	# endregion
	# region Private Methods

	private void DisableAnimator()
	{
		initAnimator.enabled = false;
	}

	public void SetStatisticsValues (StatePlayersInfo statePlayers, StateTrainingsInfo stateTrainings, bool showParticles)
	{
		// Each bar pairs one player stat with a fixed training stat and fixed maxima, and the
		// fourth bar shows a percentage. statistics needs at least four entries.
		statistics[0].SetStatisticValues(statePlayers.Recuperation, stateTrainings.Defense, 1020, 300, showParticles);
		statistics[1].SetStatisticValues(statePlayers.Progression, stateTrainings.Progression, 922, 300, showParticles);
		statistics[2].SetStatisticValues(statePlayers.Definition, stateTrainings.Attack, 744, 300, showParticles);
		statistics[3].SetStatisticValues(statePlayers.Condition, stateTrainings.Physic, 100, 300, showParticles, true);
	}

	public void ShowTutorialOnDemand()
	{
		tutorial.ShowTutorialOnDemand(TutorialManager.Step.TEAM_PLAYERS_SHORT);
	}

	public void RefreshMenuAlerts()
	{
		if(menusButton != null) {
			menusButton.RefreshAlerts();
		}
	}

	public void Show()
	{
		transform.parent.gameObject.SetActive(true);
		// The first Show starts loading; later calls replay the intro animation from its start.
		if(!loadingOver) {
			OnLoadingScreenOver();
		} else {
			initAnimator.Play(initAnimation.name, -1, 0.0f);
		}
	}

	public void Close()
	{
		// These closing steps run only if SaveLineup calls back. When a switch was made with no
		// goalkeeper on the field, a warning shows and the screen stays open.
		SaveLineup(delegate {
			Hide();
			initAnimator.enabled = true;
			PlayerSwitchMade = false;
			if(!BenchManager.Instance.IsBenchDown) {
				BenchManager.Instance.HideBench(true);
			}
		});
	}

	public void Hide()
	{
		transform.parent.gameObject.SetActive(false);
	}

	private void Init()
	{
		scaleOps = new Hashtable();
		scaleOps.Add("scale", Vector3.zero);
		scaleOps.Add("time", scaleTime);
		scaleOps.Add("easetype", iTween.EaseType.easeInOutExpo);
	}

	private void SaveLineup(Action goAction)
	{
		// With no switch made, nothing is sent and goAction runs at once. OnLineupClosed fires
		// right after the request starts, not after the server accepts it.
		if(playerSwitchMade) {
			if(FieldManager.Instance.IsGPKPositionCovered) {
				SendInfo(goAction);
				List<Player> playersIds = FieldManager.Instance.GetFieldPlayersIds();
				if(OnLineupClosed != null) {
					OnLineupClosed(playersIds);
				}
			} else {
				string noGkpTitle = Localization.Instance.Get(NO_GKP_TITLE, Localization.StringModifier.TO_UPPER);
				string noGkpMessage = Localization.Instance.Get(NO_GKP_MESSAGE);
				WarningPopupBehaviour.Instance.Show(noGkpTitle, noGkpMessage, WarningPopupBehaviour.warning_severity_t.warning);
			}
		} else {
			if(goAction != null) {
				goAction();
			}
		}
	}

	private void LoadPlayersCards()
	{
		// Called both from the data callback and from OnLoadingScreenOver. The loading popup hides
		// once the data is present, and the cards are built only after both calls have happened.
		if(cardsLoaded) {
			LoadingPopupBehaviour.Instance.Hide(false);
		}
		if(cardsLoaded && loadingOver) {
			BenchManager.Instance.SetBenchPlayers(playersStore.BenchPlayersInfo);
			CalledUpManager.Instance.SetNSummonedPlayers(playersStore.NSummonedPlayersInfo);
			FieldManager.Instance.SetFieldPlayers(playersStore.FieldPlayersInfo);
			initAnimator.Play(initAnimation.name, -1, 0.0f);
			if(Account.Instance.IsTutorialFinished) {
				if(!ScenesManagerBehaviour.Instance.CurrentScene.Equals(ScenesManagerBehaviour.Instance.PreGameScene)) {
					OffersPopupBehaviour.Instance.CheckOfferPopup();
				}
			} else if(tutorial != null) {
				tutorial.ShowTutorialForced(TutorialManager.Step.TEAM_LIST, delegate {
					SaveLineup(delegate {
						ScenesManagerBehaviour.Instance.GoToNextTutorialScene();
					});
				});
			}
			Init();
		}
	}

	private void LoadPlayersCardsError()
	{
		// Input is turned back on so the error dialog can be used. Its callback goes to the start
		// scene after the tutorial, or to login before it.
		eSystem.enabled = true;
		LoadingPopupBehaviour.Instance.Hide(false);
		ErrorHandler.Instance.ServerError(0, null, delegate {
			if(Account.Instance.IsTutorialFinished) {
				ScenesManagerBehaviour.Instance.GoToStartScene();
			} else {
				ScenesManagerBehaviour.Instance.GoToLoginScene();
			}
		}, ErrorHandler.auth_type.none);
	}

	private void SendInfo(Action goAction)
	{
		Dictionary<string, object>[] fieldPlayers = FieldManager.Instance.GetFieldPlayers();
		Dictionary<string, object>[] nSummonedPlayers = CalledUpManager.Instance.GetNSummonedPlayers();
		Dictionary<string, object>[] benchPlayers = BenchManager.Instance.GetBenchPlayers();
		Dictionary<string, object> stateInfo = Account.Instance.State.GetStateInfo();

		// Exactly 11 field, 6 bench and 8 NSummoned entries are required. teamSituation 0, 1 and 2
		// tag the three groups the same way TeamStore sorts them on load.
		if(fieldPlayers.Length == 11 && benchPlayers.Length == 6 && nSummonedPlayers.Length == 8) {
			Dictionary<string, object> playerPositions = new Dictionary<string, object>();

			for(int i = 0; i < fieldPlayers.Length; i++) {
				Dictionary<string, int> dataInfo = new Dictionary<string, int> {["teamSituation"] = 0, ["situation"] = Convert.ToInt32(fieldPlayers[i]["situation"])};
				string idtc = (string)fieldPlayers[i]["idTradingCard"];
				playerPositions[idtc] = dataInfo;
			}

			for(int i = 0; i < benchPlayers.Length; i++) {
				Dictionary<string, int> dataInfo = new Dictionary<string, int> {["teamSituation"] = 1, ["situation"] = Convert.ToInt32(benchPlayers[i]["situation"])};
				string idtc = (string)benchPlayers[i]["idTradingCard"];
				playerPositions[idtc] = dataInfo;
			}

			for(int i = 0; i < nSummonedPlayers.Length; i++) {
				Dictionary<string, int> dataInfo = new Dictionary<string, int> {["teamSituation"] = 2, ["situation"] = Convert.ToInt32(nSummonedPlayers[i]["situation"])};
				string idtc = (string)nSummonedPlayers[i]["idTradingCard"];
				playerPositions[idtc] = dataInfo;
			}

			// Entries are keyed by idTradingCard, so an id repeated across groups overwrites the
			// earlier entry and the count drops below 25. That case is reported as server error 3
			// and nothing is sent.
			if(playerPositions.Count == 25) {
				BackendRequests.SendTeamPlayers(playerPositions, Account.Instance.Formation, stateInfo, false, delegate(bool ok, object result) {
					if(ok) {
						if(goAction != null) {
							goAction();
						}
					} else {
						Dictionary<string, object> error = result as Dictionary<string, object>;
						ErrorHandler.Instance.ServerError(0, error, null, ErrorHandler.auth_type.none);
					}
				});
			} else {
				ErrorHandler.Instance.ServerError(3, null, null, ErrorHandler.auth_type.none);
			}
		} else {
			ErrorHandler.Instance.ServerError(3, null, null, ErrorHandler.auth_type.none);
		}
	}

	private void OnEnergyDrinksChanged (int energyDrinks)
	{
		energyDrinksLabel.text = energyDrinks.ToString();
	}

	# endregion
}
