/*
 * Coordinates the tutorials under this object: one forced tutorial whose progress is saved, and
 * on-demand ones chosen by index. mIsTutorialActive lets only one tutorial show at a time; each
 * Show sets it, and CloseForced or CloseOnDemand clears it. Progress advances through
 * UpdateTutorialProgress, which the forced tutorial also calls through its saveProgress event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class TutorialManager: MonoBehaviour {

	/// <summary>
	/// Tutorial indexes of the line-up screen: its forced step and its on-demand help.
	/// </summary>
	public static class Step {
		public const int TEAM_LIST = Consts.FORCED_TUTORIAL_LINEUP;
		public const int TEAM_PLAYERS_SHORT = Consts.ONDEMAND_TUTORIAL_LINEUP;
	}

	/// <summary>
	/// On-demand tutorial index by scene.
	/// </summary>
	public enum TutorialScene {
		SuperCup = Consts.ONDEMAND_TUTORIAL_SUPERCUP
	}

	private TutorialOnDemand[] tutorialsOnDemand;
	private ForcedTutorial forcedTutorial;
	private int tutorialIndex;
	
	public bool IsTutorialActive { get{ return mIsTutorialActive; }}
	bool mIsTutorialActive;
    System.Action onForcedTutorialFinished;
    int currentOnDemandIndex;

	void Awake()
	{
		// Inactive children are included so hidden tutorials are found. The handlers added here
		// are removed again in OnDestroy.
		this.tutorialsOnDemand = GetComponentsInChildren<TutorialOnDemand>(true) as TutorialOnDemand[];
		this.forcedTutorial = GetComponentInChildren<ForcedTutorial>(true) as ForcedTutorial;

        if (forcedTutorial != null)
        {
            forcedTutorial.saveProgress += UpdateTutorialProgress;
        }
        for(int i = 0; i < tutorialsOnDemand.Length; i++)
        {
            tutorialsOnDemand[i].onClose += CloseOnDemand;
        }
	}

	void OnDestroy()
	{
		if (forcedTutorial != null)
		{	
			forcedTutorial.saveProgress -= UpdateTutorialProgress;
		}
		for(int i = 0; i < tutorialsOnDemand.Length; i++)
		{
			tutorialsOnDemand[i].onClose -= CloseOnDemand;
		}
	}

	public void ShowTutorialOnDemand(int index)
	{	
		if (!mIsTutorialActive) {
			mIsTutorialActive = true;
			this.currentOnDemandIndex = index;
			this.tutorialsOnDemand[index].Show();
		}
	}

	public void ShowTutorialForced(int index, System.Action onFinished)
	{
		// Shows when progress is at most index, or above it but under 9. For example, with index
		// 3, progress 5 shows and progress 10 is skipped.
		if (Account.Instance.TutorialProgressBackend <= index || Account.Instance.TutorialProgressBackend > index && Account.Instance.TutorialProgressBackend < 9)
		{
			if (!mIsTutorialActive) {
				mIsTutorialActive = true;
				this.forcedTutorial.Show(onFinished);
				this.tutorialIndex = index;
			}
		}
	}

	public void OverrideForcedTutorialIndex(int index)
	{
		tutorialIndex = index;
		// The saved value is index plus one, since UpdateTutorialProgress increments first.
		UpdateTutorialProgress(null);
	}

	///<summary> Save tutorial in GameSparks and the local Account </summary>
	public void UpdateTutorialProgress(System.Action onFinished)
	{
		// Incremented before saving, so a tutorialIndex of 2 stores 3 locally and sends 3 to the
		// backend.
		tutorialIndex++;

		Account.Instance.TutorialProgressLocal = tutorialIndex;

		BackendRequests.UpdateTutorial(tutorialIndex, (bool success, object data) => {
			if (success) {
				var response = data as Dictionary<string, object>;
				int tutorialData = System.Convert.ToInt32(response["tutorial"]);

				// The backend's own returned "tutorial" value becomes the backend progress, not
				// the value that was sent.
				Account.Instance.TutorialProgressBackend = tutorialData;

				if (onFinished != null) {
					onFinished();
				}
			} else {
				
				// On failure onFinished is handed to the error handler as its callback instead of
				// being called here.
				ErrorHandler.Instance.ServerError (0, null, delegate {
					if (onFinished != null) {
						onFinished ();
					}}, ErrorHandler.auth_type.none);
			}
		});
	}

	public void CloseForced()
	{
		this.forcedTutorial.Hide();
		mIsTutorialActive = false;
	}

	public void CloseOnDemand()
	{
		// Hides the on-demand tutorial opened last by ShowTutorialOnDemand.
		this.tutorialsOnDemand[this.currentOnDemandIndex].Hide();
		mIsTutorialActive = false;
	}
	
    public void OnForcedTutorialFinished()
    {
        if(onForcedTutorialFinished != null)
        {
            onForcedTutorialFinished();
        }
    }
}
