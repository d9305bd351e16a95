/*
 * Coordinates the training scene by linking the trainings and tactics components to the menu
 * button and the tutorial. It shows the current tactic and saves changes before the scene is left.
 * Awake subscribes to the trainings-set and tactic-changed events, and OnDestroy removes both, so
 * the handlers live as long as this object. Leaving through the menu button runs PreExit, which
 * may ask for confirmation and then saves the tactic before running the scene change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TraininSceneBehaviour : MonoBehaviour {
	#region constants
	private const string TUTORIAL_TRAINING = "A";

	private const string TUTORIAL_TACTICS = "B";

	private const string TUTORIAL_CHAPTER_ON_DEMAND = "01";

	private const string LEAVE_TRAINING_MESSAGE = "leave_training_message_key";

	private const string LEAVE_TRAINING_TITLE = "leave_training_title_key";
	#endregion

	#region structs and enums
	#endregion

	#region public fields
	#endregion

	#region serialized protected and private fields
	[SerializeField]
	private TacticsCompBehaviour tacticsComp;

	[SerializeField]
	private Text trainingPoints;
	
	[SerializeField]
	private Text maxTrainingPoints;

	[SerializeField]
	private Image currentTacticImage;

	[SerializeField]
	private Text currentTacticName;

	[SerializeField]
	private TrainingsCompBehaviour trainingComp;

	[SerializeField]
	private MenusButtonBehaviour menusButton;

	[SerializeField]
	private TutorialManager tutorial;
	#endregion

	#region non-serialized protected and private fields
	private static Action hf;
	#endregion

	#region public properties
	#endregion

	#region MonoBehaviour methods
	void Awake() {
		trainingComp.OnTrainingsSet += OnTrainingsSet;
		tacticsComp.OnTacticChanged += OnChangeTactic;
	}

	void Start() {
		LoadingPopupBehaviour.Instance.Hide(false);
		OffersPopupBehaviour.Instance.CheckOfferPopup();
		SetTactic(Account.Instance.Tactic);
		menusButton.RegisterPreChangeSceneAction(PreExit);


		// The trainings save starts only inside SaveTactic's callback. That way any tactic request
		// has already answered, successfully or not, before the trainings request and the move to
		// the next tutorial scene.
		tutorial.ShowTutorialForced(2, () => {
			SaveTactic(() => {
				trainingComp.SaveTraininigs();
				ScenesManagerBehaviour.Instance.GoToNextTutorialScene();

			});
		});
	}

	void OnDestroy() {
		trainingComp.OnTrainingsSet -= OnTrainingsSet;
		tacticsComp.OnTacticChanged -= OnChangeTactic;
	}
	#endregion

	#region public methods
	public void ShowTrainingTutorialOnDemand() {
		tutorial.ShowTutorialOnDemand(ChapterOnDemandsManager.ON_DEMAND_TRAINING_1);
	}

	public void ShowTacticsTutorialOnDemand() {
		tutorial.ShowTutorialOnDemand(ChapterOnDemandsManager.ON_DEMAND_TRAINING_2);
	}

	public void ShowTactics(){
		tacticsComp.Show();
	}
	#endregion

	#region private and protected methods
	private void PreExit(Action goAction) {
		// If the trainings are not set but some bar holds points, a warning appears first.
		// Confirming saves the tactic and then changes scene. Cancelling does nothing, so the
		// player stays.
		if (!trainingComp.AreTrainingsSet && trainingComp.HasPointsAsigned()) {
			string title = Localization.Instance.Get(LEAVE_TRAINING_TITLE, Localization.StringModifier.TO_UPPER);

			string msg = Localization.Instance.Get(LEAVE_TRAINING_MESSAGE);

			WarningPopupBehaviour.Instance.Show(title, msg, WarningPopupBehaviour.warning_severity_t.warning, 
			                                    () => {
				SaveTactic(goAction); 
			}, () => {
			});
		} else {
			SaveTactic(goAction); 
		}
	}

	private void SaveTactic(Action goAction) {
		// A request is sent only when the account's current tactic has a cached sprite and differs
		// from the selected one. Every other path calls goAction at once. On failure, the error
		// handler receives a callback that runs goAction, and the account tactic is left
		// unchanged.
		if (CacheBehaviour.Instance.tacticsDictionary.Dictionary.ContainsKey(Account.Instance.Tactic.ToString())) {
			if (Account.Instance.Tactic != tacticsComp.SelectedTactic) {
				BackendRequests.SetTactic(tacticsComp.SelectedTactic, (bool success, object data) => {
					if (success) {
						// The account tactic is taken from the response's tacticId, not from the
						// local selection.
						int tactic = Convert.ToInt32(((Dictionary<string, object>)data)["tacticId"]);
						Account.Instance.Tactic = tactic;
						if(goAction != null) {
							goAction();
						}
					} else {
						ErrorHandler.Instance.ServerError(
							0,
							null,
							() => {
								if(goAction != null) {
									goAction();
								}
							}
						);
					}
				});
			} 
			else 
			{
				if (goAction != null) {
					goAction();
				}
			}
		} 
		else 
		{
			if(goAction != null) {
				goAction();
			}
		}
	}

	void SetTactic(int tactic) {
		// For tactic 3, the sprite key is "3" and the localized name key is "tactic_3". A tactic
		// missing from the cache throws on the dictionary lookup.
		string tacticString = "tactic_" + tactic;
		currentTacticImage.sprite = CacheBehaviour.Instance.tacticsDictionary.Dictionary[tactic.ToString()];
		currentTacticName.text = Localization.Instance.Get(tacticString, Localization.StringModifier.TO_UPPER);
	}

	private void OnTrainingsSet() {
		menusButton.RefreshAlerts();
	}
	private void OnChangeTactic(int tactic){
		SetTactic(tactic);
	}
	#endregion
}
