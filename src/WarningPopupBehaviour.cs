using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one message popup: title, message, an accept button and, when a cancel action is given, a
/// cancel button. The popup's animator shows the severity (a state named after it).
/// </summary>
public class WarningPopupBehaviour : MonoBehaviour {

    public enum warning_severity_t { info, warning, severe_warning, error, success }

    private const string ERROR_TITLE = "error_title";
    private const string SUCCESS_TITLE = "success_title";

    private static WarningPopupBehaviour mInstance;

    [SerializeField] private Text titleLabel;
    [SerializeField] private Text messageLabel;
    [SerializeField] private GameObject cancelButton;
    [SerializeField] private Animator severityAnimator;

    private Action mOnAccept;
    private Action mOnCancel;

    public static WarningPopupBehaviour Instance {
        get { return mInstance; }
    }

    private void Awake() {
        if (mInstance == null) {
            mInstance = this;
            Close();
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A new warning replaces the one shown, whose actions are dropped.
    /// </summary>
    public void Show(string title, string message, warning_severity_t severity, Action onAccept = null, Action onCancel = null) {
        titleLabel.text = title;
        messageLabel.text = message;
        mOnAccept = onAccept;
        mOnCancel = onCancel;
        cancelButton.SetActive(onCancel != null);
        gameObject.SetActive(true);
        severityAnimator.Play(severity.ToString());
    }

    public void ShowError(string message, bool severe = false, Action onAccept = null, bool withTitle = true) {
        string title = withTitle ? Localization.Instance.Get(ERROR_TITLE, Localization.StringModifier.TO_UPPER) : string.Empty;
        Show(title, message, severe ? warning_severity_t.severe_warning : warning_severity_t.error, onAccept);
    }

    public void ShowSuccess(string message, Action onAccept = null, Action onCancel = null) {
        Show(Localization.Instance.Get(SUCCESS_TITLE, Localization.StringModifier.TO_UPPER), message, warning_severity_t.success, onAccept, onCancel);
    }

    public void Close() {
        mOnAccept = null;
        mOnCancel = null;
        gameObject.SetActive(false);
    }

    // Accept button
    public void Accept() {
        Action onAccept = mOnAccept;
        Close();
        if (onAccept != null) {
            onAccept();
        }
    }

    // Cancel button
    public void Cancel() {
        Action onCancel = mOnCancel;
        Close();
        if (onCancel != null) {
            onCancel();
        }
    }
}
