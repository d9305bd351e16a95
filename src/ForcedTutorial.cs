/*
 * Tutorial panel hidden at Awake; Show stores a completion callback that the finish button passes
 * to saveProgress subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ForcedTutorial : TutorialBase {
	public event Action<Action> saveProgress;

	private Action mOnFinished;
	
	private bool buttonClicked;
	
	#region Life-Cycle
	private new void Awake() {
		base.Awake();
		Hide();
	}
	#endregion
	
	public void Show(Action onFinished) {
		Show();	
		mOnFinished = onFinished;
	}
	
	
	public void OnFinishedButtonClicked() {
		// Only the first click counts, since this flag is never reset here.
		if (!buttonClicked) {
			buttonClicked = true;
			if (mOnFinished != null && saveProgress != null) {
				saveProgress(mOnFinished);
            }
        }
    }
}
