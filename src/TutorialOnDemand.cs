using System;
using UnityEngine;

/// <summary>
/// Help a screen opens on request; its close button hands the closing to whoever listens
/// (TutorialManager), which hides it and frees the screen.
/// </summary>
public class TutorialOnDemand : TutorialBase {
	public event Action onClose;

	#region Life-Cycle
	private new void Awake() {
		base.Awake();
		Hide();
	}
	#endregion

	public void OnCloseButtonClicked() {
		if (onClose != null) {
			onClose();
		}
	}
}
