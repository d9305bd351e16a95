using System.Text.RegularExpressions;
using UnityEngine.UI;

/// <summary>
/// Checks of what the player types in the account popups. A failed check hides the loading popup,
/// shows its error and returns false, so the popups just stop.
/// </summary>
public static class LoginValidations {

    private const int MIN_PASS_LENGTH = 6;
    private const string NAME_CHARS = @"\A[a-zA-Z0-9_]+\z";
    private const string NAME_FIRST = @"\A[a-zA-Z]";
    private const string EMAIL = @"\A[^@\s]+@[^@\s]+\.[^@\s]+\z";

    private const string NAME_ERROR0 = "name_error0";
    private const string NAME_ERROR1 = "name_error1";
    private const string NAME_ERROR2 = "name_error2";
    private const string EMAIL_ERROR = "email_error";
    private const string EMAIL_CONFIRM_ERROR = "email_confirm_error";
    private const string PASS_ERROR = "pass_error";
    private const string PASS_CONFIRM_ERROR = "pass_confirm_error";
    private const string NEW_PASS_CONFIRM_ERROR = "new_pass_confirm_error";
    private const string LEGAL_ERROR = "legal_error";

    /// <summary>
    /// 4 to 20 characters, only letters, digits and '_', starting with a letter; only the first
    /// failure is reported.
    /// </summary>
    public static bool ValidateName(string name) {
        if (name == null || name.Length < Consts.MIN_NAME_LENGTH || name.Length > Consts.MAX_NAME_LENGTH) {
            return Fail(NAME_ERROR0);
        }
        if (!Regex.IsMatch(name, NAME_CHARS)) {
            return Fail(NAME_ERROR1);
        }
        if (!Regex.IsMatch(name, NAME_FIRST)) {
            return Fail(NAME_ERROR2);
        }
        return true;
    }

    public static bool ValidateEmail(string email) {
        return email != null && Regex.IsMatch(email, EMAIL) || Fail(EMAIL_ERROR);
    }

    public static bool ValidateEmailConfirm(string email, string emailConfirm) {
        return email == emailConfirm || Fail(EMAIL_CONFIRM_ERROR);
    }

    public static bool ValidatePass(string pass) {
        return pass != null && pass.Length >= MIN_PASS_LENGTH || Fail(PASS_ERROR);
    }

    public static bool ValidatePassConfirm(string pass, string passConfirm) {
        return pass == passConfirm || Fail(PASS_CONFIRM_ERROR);
    }

    public static bool ValidateNewPassConfirm(string newPass, string newPassConfirm) {
        return newPass == newPassConfirm || Fail(NEW_PASS_CONFIRM_ERROR);
    }

    // The terms and privacy policies must be accepted.
    public static bool ValidateLegal(Toggle legalToggle) {
        return legalToggle.isOn || Fail(LEGAL_ERROR);
    }

    private static bool Fail(string error) {
        LoadingPopupBehaviour.Instance.Hide(false);
        WarningPopupBehaviour.Instance.ShowError(Localization.Instance.Get(error), false, null, false);
        return false;
    }
}
