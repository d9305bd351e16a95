/*
 * Gathers warnings shown from several screens behind one lazily made instance. Each method passes
 * a text key and a severity to Show, which looks up the upper-cased title and the message and
 * hands them to WarningPopupBehaviour. Only the two credit warnings pass a cancel action, so only
 * they show a cancel button.
 */
using System;
using UnityEngine;

/// <summary>
/// Warnings shown from several screens. Each text key has its title under key + "_title".
/// </summary>
public class PredefinedWarningPopups {

    private static PredefinedWarningPopups mInstance;

    /// <summary>
    /// Made on first use; as a plain class it needs no scene object.
    /// </summary>
    public static PredefinedWarningPopups Instance {
        get {
            if (mInstance == null) {
                mInstance = new PredefinedWarningPopups();
            }
            return mInstance;
        }
    }

    // Nothing can go on without the bundles: accepting quits.
    public void LoadBundleError() {
        Show("load_bundle_error", WarningPopupBehaviour.warning_severity_t.severe_warning, () => Application.Quit());
    }

    public void NoVideosError() {
        Show("no_videos_error", WarningPopupBehaviour.warning_severity_t.info);
    }

    // Accepting goes to buy them; cancelling closes.
    public void NotEnoughCardCredits(Action onBuy) {
        // The empty cancel action is what makes the popup show its cancel button.
        Show("not_enough_card_credits", WarningPopupBehaviour.warning_severity_t.warning, onBuy, () => { });
    }

    public void NotEnoughCredits(Action onBuy) {
        Show("not_enough_credits", WarningPopupBehaviour.warning_severity_t.warning, onBuy, () => { });
    }

    public void PlayerAlreadyAppealedError() {
        Show("player_already_appealed", WarningPopupBehaviour.warning_severity_t.info);
    }

    public void PlayerAlreadyHealedError() {
        Show("player_already_healed", WarningPopupBehaviour.warning_severity_t.info);
    }

    public void UnknownInfoError(Action onAccept) {
        // onAccept runs after the popup has already closed.
        Show("unknown_info_error", WarningPopupBehaviour.warning_severity_t.severe_warning, onAccept);
    }

    private void Show(string key, WarningPopupBehaviour.warning_severity_t severity, Action onAccept = null, Action onCancel = null) {
        WarningPopupBehaviour.Instance.Show(Localization.Instance.Get(key + "_title", Localization.StringModifier.TO_UPPER),
            Localization.Instance.Get(key), severity, onAccept, onCancel);
    }
}
