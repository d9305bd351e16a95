/*
 * Holds the email typed into the recovery popup, validates it, and asks the backend for a password
 * reset. It then shows a localized success message or reports a server error.
 */
using UnityEngine;

public class RecoverPopupBehaviour : MonoBehaviour
{
    private string mEmail = string.Empty;          
    
    private void Awake()
    {
        Hide();
    }
    
    public void SetEmail(string email)
    {
        mEmail = email;
    }
    
    public void Recover()
    {
        // An invalid email sends no request and shows no loading popup.
        if (LoginValidations.ValidateEmail(mEmail))
        {
            LoadingPopupBehaviour.Instance.Show(false, null);
            // The backend's data argument is discarded; only the success flag is passed on.
            BackendRequests.ResetPassword(mEmail, (success, data) => OnResetPasswordDone(success));
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnResetPasswordDone(bool success)
    {
        LoadingPopupBehaviour.Instance.Hide(false);

        if (success)
        {
            WarningPopupBehaviour.Instance.ShowSuccess(Localization.Instance.Get("reset_password_success", new string[0]), null, null);
        }
        else
        {
            ErrorHandler.Instance.ServerError(0, null, null, ErrorHandler.auth_type.none);
        }
    }
}
