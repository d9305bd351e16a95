/*
 * Manages the pool of training points shared by four TrainingBarBehaviour bars. It loads the saved
 * split from the backend, sends a new split, and handles the lock that follows. isSetButtonActive
 * is the central state. True means the bars are editable and buttonsPanel is shown. False means
 * the split is locked, a countdown may run and setPanel is shown. Start requests the current
 * trainings, and the reply fills the bars and picks the state. A save reply locks the bars, the
 * countdown's end reloads the data, and an ad seen in the reset popup empties the bars and refills
 * the pool.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TrainingsCompBehaviour : MonoBehaviour {
	#region constants
	private const string TUTORIAL_TRAINING_CATEGORY = "B";

	private const string SET_TRAININGS_KEY = "set_trainings";

	private const string RESET_TRAININGS_KEY = "reset_trainings_key";

	private const string NO_POINTS_ASIGNED_TITLE = "no_points_asigned_title_key";

	private const string NO_POINTS_ASIGNED_MESSAGE = "no_points_asigned_message_key";

	private const string NO_TIME_STRING = "--:--:--";
	#endregion

	#region structs and enums
	#endregion

	#region public fields
	#endregion

	#region serialized protected and private fields
	[SerializeField]
	private TrainingBarBehaviour recuperationBar;
	
	[SerializeField]
	private TrainingBarBehaviour progressionBar;
	
	[SerializeField]
	private TrainingBarBehaviour definitionBar;
	
	[SerializeField]
	private TrainingBarBehaviour physicalBar;

	[SerializeField]
	private TrainingsResetPopupBehaviour resetPopup;
	
	[SerializeField]
	private Text currentPointsLabel;
	
	[SerializeField]
	private Text maxPointsLabel;
	
	[SerializeField]
	private Button setButton;
	
	[SerializeField]
	private Text setButtonLabel;
	
	[SerializeField]
	private Text resetTimeLabel;
	
	[SerializeField]
	private GameObject setPanel;
	
	[SerializeField]
	private GameObject buttonsPanel;
	#endregion

	#region non-serialized protected and private fields
	private int currentTrainingPoints;
	private int maxTrainingPoints;
	private string setTrainingCountdownText;
	private double trainingTimeRemaining;
	private TimeSpan timeSpan;
	private bool isSetButtonActive;
	#endregion

	#region public properties
	/// <summary>
	/// Bars read and write the pool through this property, so the label follows every step.
	/// </summary>
	public int RemaniningPoints {
		get{ return currentTrainingPoints; }
		set {
			currentTrainingPoints = value;
			currentPointsLabel.text = currentTrainingPoints.ToString();
		}
	}

	/// <summary>
	/// True once the split is locked. The scene combines it with HasPointsAsigned to decide whether
	/// to warn before leaving.
	/// </summary>
	public bool AreTrainingsSet{
		get {
			// if its not active it means they are set
			return !isSetButtonActive;
		}
	}
	#endregion

	#region MonoBehaviour methods
	void Start() {
		GetTrainingsInfo();
		resetPopup.adSeen += OnAddSeen;
	}

	void OnDestroy() {
		resetPopup.adSeen -= OnAddSeen;
	}
	#endregion

	#region events
	public event System.Action OnTrainingsSet;
	#endregion

	#region public methods
	public void SaveTraininigs() {
		// While editable, a pool below the account maximum means points were placed, so the split
		// is sent. A full pool only shows a warning, and during the tutorial not even that. While
		// locked, the same button opens the reset popup.
		if(isSetButtonActive) {
			// has points remaining
			if(currentTrainingPoints < Account.Instance.MaxTrainingPoints) {
				int endurance = recuperationBar.CurrentPoints;
				int progression = progressionBar.CurrentPoints;
				int attack = definitionBar.CurrentPoints;
				int defense = physicalBar.CurrentPoints;

				if(Account.Instance.IsTutorialFinished) {
					// The tutorial callback only records the split and locks the bars. It starts
					// no countdown, changes no panels and raises no OnTrainingsSet.
					BackendRequests.SetTrainings(endurance, progression, attack, defense, OnSetTrainingsInfoDone);
				} else {
					BackendRequests.SetTrainings(endurance, progression, attack, defense, OnSetTrainingsInfoTutorialDone);
				}
			} 
			// no more points to asigned
			else if(Account.Instance.IsTutorialFinished) {
				string title = Localization.Instance.Get(NO_POINTS_ASIGNED_TITLE, Localization.StringModifier.TO_UPPER);

				string message = Localization.Instance.Get(NO_POINTS_ASIGNED_MESSAGE);

				WarningPopupBehaviour.Instance.Show(title, 
				                                    message, 
				                                    WarningPopupBehaviour.warning_severity_t.warning);
			}
		}
		// show popup
		else {
			resetPopup.Show();
		}
	}

	public bool HasPointsAsigned(){
		bool hasPoints = recuperationBar.HasPointsAsigned 
			|| progressionBar.HasPointsAsigned
				|| definitionBar.HasPointsAsigned
				|| physicalBar.HasPointsAsigned;
		
		return hasPoints;
	}
	#endregion

	#region private and protected methods
	private void OnSetTrainingsInfoDone(bool ok, object data) {
		if(ok) {
			Dictionary<string, object> details = data as Dictionary<string, object>;	

			// turn ReceivedData into a useful format
			int recuperation = Convert.ToInt32(details["defense"]);
			int progression = Convert.ToInt32(details["progression"]);
			int definition = Convert.ToInt32(details["attack"]);
			int physical = Convert.ToInt32(details["physic"]);
			Account.Instance.StateTrainings.SetStateInfo(recuperation, progression, definition, physical);

			DateTime startTime = System.DateTime.Now;
			// finish is a remaining time in milliseconds, as the countdown reads it. A value of
			// zero or less starts no countdown.
			trainingTimeRemaining = Convert.ToSingle(details["finish"]);
			if(trainingTimeRemaining > 0)
				StartCoroutine("TrainingsTimeCountDown");
			int totalPoints = recuperation + progression + definition + physical;

			// The account total drops by the points just spent, for example 20 + 30 + 40 + 10 =
			// 100.
			Account.Instance.TrainningPoints -= totalPoints;
			setButtonLabel.text = Localization.Instance.Get(RESET_TRAININGS_KEY, Localization.StringModifier.TO_UPPER);
			
			setPanel.SetActive(true);
			buttonsPanel.SetActive(false);
			isSetButtonActive = false;
			
			// Listeners, such as the scene's menu alerts, are raised only after the state is
			// locked.
			if(OnTrainingsSet != null) {
				OnTrainingsSet();
			}
			
			// disable edit
			recuperationBar.DisableEdit();
			progressionBar.DisableEdit();
			definitionBar.DisableEdit();
			physicalBar.DisableEdit();

			RewardsNotificationManager.Instance.RewardsConsecutionCheck(data, null);
		} else {
			Dictionary<string, object> info = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, info);
		}
	}

	private void OnSetTrainingsInfoTutorialDone(bool ok, object data) {
		if(ok) {
			Dictionary<string, object> details = data as Dictionary<string, object>;	
			
			// turn ReceivedData into a useful format
			int recuperation = Convert.ToInt32(details["defense"]);
			int progression = Convert.ToInt32(details["progression"]);
			int definition = Convert.ToInt32(details["attack"]);
			int physical = Convert.ToInt32(details["physic"]);

			int totalPoints = recuperation + progression + definition + physical;
			Account.Instance.TrainningPoints -= totalPoints;
			Account.Instance.StateTrainings.SetStateInfo(recuperation, progression, definition, physical);
			
			// disable edit
			recuperationBar.DisableEdit();
			progressionBar.DisableEdit();
			definitionBar.DisableEdit();
			physicalBar.DisableEdit();
		} else {
			Dictionary<string, object> info = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, info);
		}
	}

	// CALLED AT START
	private void GetTrainingsInfo() {
		BackendRequests.GetTrainings(OnGetTrainingsInfoDone);
	}

	private void OnGetTrainingsInfoDone(bool success, object data) {
		if(success) {
			Dictionary<string, object> returnedObject = data as Dictionary<string, object>;		
			Dictionary<string, object> info = returnedObject["trainings"] as Dictionary<string, object>;

			// turn ReceivedData into a useful format
			int recuperation = Convert.ToInt32(info["defense"]);
			int progression = Convert.ToInt32(info["progression"]);
			int definition = Convert.ToInt32(info["attack"]);
			int physical = Convert.ToInt32(info["physic"]);
			// points is the pool still to assign, not a bar value, and it replaces the local pool
			// directly.
			int curTrainPoints = Convert.ToInt32(info["points"]);
			// "edit" true means the player may still assign points; when it is false, a
			// non-positive "finish" means the lock has run out, so editing opens as at the
			// countdown's end.
			isSetButtonActive = (bool)info["edit"];

			if(!isSetButtonActive) {
				trainingTimeRemaining = Convert.ToSingle(info["finish"]);

				if(trainingTimeRemaining > 0){
					StartCoroutine("TrainingsTimeCountDown");
					setButtonLabel.text = Localization.Instance.Get(RESET_TRAININGS_KEY, Localization.StringModifier.TO_UPPER);
					
					buttonsPanel.SetActive(false);
					setPanel.SetActive(true);
				}
				else{
					isSetButtonActive = true;
					resetTimeLabel.text = NO_TIME_STRING;
					setButtonLabel.text = Localization.Instance.Get(SET_TRAININGS_KEY, Localization.StringModifier.TO_UPPER);
					
					buttonsPanel.SetActive(true);
					setPanel.SetActive(false);
				}
			} 
			else {
				resetTimeLabel.text = NO_TIME_STRING;
				setButtonLabel.text = Localization.Instance.Get(SET_TRAININGS_KEY, Localization.StringModifier.TO_UPPER);

				buttonsPanel.SetActive(true);
				setPanel.SetActive(false);
			}

			// update visuals
			int remainingPoints = curTrainPoints;
			currentTrainingPoints = remainingPoints;
			currentPointsLabel.text = currentTrainingPoints.ToString();
			maxPointsLabel.text = Account.Instance.MaxTrainingPoints.ToString();
			
			// fill bars
			if(remainingPoints >= 0) {
				recuperationBar.FillBar(recuperation, isSetButtonActive, this);
				progressionBar.FillBar(progression, isSetButtonActive, this);
				definitionBar.FillBar(definition, isSetButtonActive, this);
				physicalBar.FillBar(physical, isSetButtonActive, this);
			}
		} else {
			Dictionary<string, object> info = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, info);
		}
	}
	
	private IEnumerator TrainingsTimeCountDown(){
		while(trainingTimeRemaining > 0){
			// A remaining time of 3,725,000 ms shows as 01:02:05. Each loop waits one second and
			// subtracts 1000.
			timeSpan = TimeSpan.FromMilliseconds(trainingTimeRemaining);
			resetTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}",timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			yield return new WaitForSeconds(1);
			trainingTimeRemaining -= 1000;
		}

		setButtonLabel.text = Localization.Instance.Get(SET_TRAININGS_KEY, Localization.StringModifier.TO_UPPER);
		resetTimeLabel.text = NO_TIME_STRING;
		
		isSetButtonActive = true;
		setPanel.SetActive(false);
		buttonsPanel.SetActive(true);
		// When the lock runs out, editing reopens and the trainings are reloaded, so FillBar makes
		// the bars editable again.
		GetTrainingsInfo();
	}

	private void OnAddSeen() {
		BackendRequests.ResetTrainings(OnResetTrainingsDone);
	}

	private void OnResetTrainingsDone(bool ok, object data) {
		if(ok) {
			Dictionary<string, object> info = (Dictionary<string, object>) data;
			
			// turn ReceivedData into a useful format
			int curDefense = System.Convert.ToInt32(info["defense"]);
			int curPhysic = System.Convert.ToInt32(info["progression"]);
			int curAtack = System.Convert.ToInt32(info["attack"]);
			int curProgression = System.Convert.ToInt32(info["physic"]);
			isSetButtonActive = (bool)info["edit"];

			// A reset refills both the account points and the local pool to the maximum, then
			// empties every bar.
			int remainingPoints = Account.Instance.MaxTrainingPoints;
			Account.Instance.TrainningPoints = remainingPoints;
			currentTrainingPoints = remainingPoints;
			currentPointsLabel.text = currentTrainingPoints.ToString();
			
			// fill with returned data
			if(remainingPoints >= 0) {
				recuperationBar.ResetBar();
				progressionBar.ResetBar();
				definitionBar.ResetBar();
				physicalBar.ResetBar();
			}
			
			// Stopping by name matches the StartCoroutine calls that use the same string. The
			// labels and panels then return to the editable layout.
			StopCoroutine("TrainingsTimeCountDown");
			
			setButtonLabel.text = Localization.Instance.Get(SET_TRAININGS_KEY, Localization.StringModifier.TO_UPPER);
			resetTimeLabel.text = NO_TIME_STRING;
			setPanel.SetActive(false);
			buttonsPanel.SetActive(true);
		} else {
			Dictionary<string, object> info = data as Dictionary<string, object>;
			ErrorHandler.Instance.ServerError(0, info);
		}
	}
	#endregion
}
