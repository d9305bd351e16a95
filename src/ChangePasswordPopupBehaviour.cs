using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

/*
	===========================================================================
	CLASE ChangePasswordPopupBehaviour
	===========================================================================
	Componente de gestión del popup de cambiar contraseña.
*/
public class ChangePasswordPopupBehaviour : MonoBehaviour 
{
	#region PRIVATE ATTRIBUTES
	/// <summary>
	/// These fields are filled only by the input field callbacks, and they keep their values across
	/// Hide and Show.
	/// </summary>
	private string mEmail = string.Empty;
	private string mPass = string.Empty;
	private string mNewPass = string.Empty;
	private string mNewPassConfirm = string.Empty;
	#endregion

	#region UNITY CALLBACKS
	// Use this for initialization
	void Awake() 
	{
		Hide();
	}
    #endregion

    #region PUBLIC METHODS

    /*
	================
	Show
	================
	Muestra el componente
	*/
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /*
	================
	Hide
	================
	Oculta el componente
	*/
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #region HANDLERS

    /*
	================
	SetEmail
	================
	Introduce en una variable local el email introducido por el usuario en el input field.
	*/
    public void SetEmail(string email)
    {
        mEmail = email;
    }

    /*
	================
	SetPass
	================
	Introduce en una variable local la contraseña actual introducida por el usuario en el input field.
	*/
    public void SetPass(string pass)
    {
        mPass = pass;
    }

    /*
	================
	SetNewPass
	================
	Introduce en una variable local la nueva contraseña introducida por el usuario en el input field.
	*/
    public void SetNewPass(string pass)
    {
        mNewPass = pass;
    }

    /*
	================
	SetNewPassConfirm
	================
	Introduce en una variable local la confirmación de la nueva contraseña introducida por el usuario en el input field.
	*/
    public void SetNewPassConfirm(string pass)
    {
        mNewPassConfirm = pass;
    }

    /*
	================
	ChangePassword
	================
	Valida las variables locales y llama al hecho de cambiar la contraseña del usuario, que será atendido por un evento de GameSparks.
	*/
    public void ChangePassword()
    {
        // The checks run left to right and stop at the first failure. No request is sent unless
        // all of them pass. The e-mail is validated but is not put into the request.
        if (LoginValidations.ValidateEmail(mEmail)
            && LoginValidations.ValidatePass(mPass)
            && LoginValidations.ValidatePass(mNewPass)
            && LoginValidations.ValidateNewPassConfirm(mNewPass, mNewPassConfirm))
        {
            // The loading popup stays up until OnChangePasswordDone hides it.
            LoadingPopupBehaviour.Instance.Show();

            // Only the old and new passwords are set, so no other account detail is changed by
            // this request.
            ChangeUserDetailsRequest request = new ChangeUserDetailsRequest();
            request.SetOldPassword(mPass);
            request.SetNewPassword(mNewPass);

            request.Send(OnChangePasswordDone);
        }
    }
    #endregion

    #endregion

    #region PRIVATE METHODS

    /*
	================
	OnChangePasswordDone
	================
	Atiende la respuesta del server de GameSparks al cambiar la contraseña de un usuario.
	*/
    private void OnChangePasswordDone(ChangeUserDetailsResponse response)
    {
        LoadingPopupBehaviour.Instance.Hide();

        // The popup closes on both success and error, so the user has to reopen it to try again.
        // The typed values stay in the fields.
        Hide();
        if (!response.HasErrors)
        {
            WarningPopupBehaviour.Instance.ShowSuccess(Localization.Instance.Get("change_pass_success"));
        }
        else
        {
            WarningPopupBehaviour.Instance.ShowError(Localization.Instance.Get("change_pass_error"), true);
        }
    }

    #endregion
}
