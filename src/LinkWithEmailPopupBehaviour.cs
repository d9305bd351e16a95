using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

/*
	===========================================================================
	CLASE LinkWithEmailPopupBehaviour
	===========================================================================
	Componente de gestión del popup de vincular una cuenta con email.
*/
public class LinkWithEmailPopupBehaviour : MonoBehaviour 
{
	#region PUBLIC EVENTS
    /// <summary>
    /// Raised after every registration response, with the success flag and the e-mail that was
    /// entered. Subscribers also receive the call when registration fails.
    /// </summary>
    public event Action<bool, string> EmailLink;
	#endregion

	#region PRIVATE ATTRIBUTES
	private string mName = string.Empty;
    private string mEmail = string.Empty;
    private string mEmailConfirm = string.Empty;
    private string mPass = string.Empty;
    private string mPassConfirm = string.Empty;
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
	SetName
	================
	Introduce en una variable local el nombre introducido por el usuario en el input field.
	*/
    public void SetName(string name)
    {
        mName = name;
    }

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
	SetEmailConfirm
	================
	Introduce en una variable local la confirmación del email introducido por el usuario en el input field.
	*/
    public void SetEmailConfirm(string email)
    {
        mEmailConfirm = email;
    }

    /*
	================
	SetPass
	================
	Introduce en una variable local la contraseña introducida por el usuario en el input field.
	*/
    public void SetPass(string pass)
    {
        mPass = pass;
    }

    /*
	================
	SetPassConfirm
	================
	Introduce en una variable local la confirmación de la contraseña introducida por el usuario en el input field.
	*/
    public void SetPassConfirm(string pass)
    {
        mPassConfirm = pass;
    }

    /*
	================
	LinkWithEmail
	================
	Valida las variables locales y llama al envío de vincular usuario, que será atendido por un evento de Game Sparks.
	*/
    public void LinkWithEmail()
    {
        // Every check has to pass before the request is built. The checks stop at the first one
        // that fails.
        if (LoginValidations.ValidateName(mName)
            && LoginValidations.ValidateEmail(mEmail)
            && LoginValidations.ValidateEmailConfirm(mEmail, mEmailConfirm)
            && LoginValidations.ValidatePass(mPass)
            && LoginValidations.ValidatePassConfirm(mPass, mPassConfirm))
        {
            RegistrationRequest request = new RegistrationRequest();
            request.SetDisplayName(mName);
            request.SetPassword(mPass);
            // The e-mail becomes the user name of the registered account.
            request.SetUserName(mEmail);

            // No loading popup is shown for this request, so the UI stays usable while it is
            // pending.
            request.Send(OnLinkUserDone);            
        }
    }
    #endregion

    #endregion

    #region PRIVATE METHODS

    /*
	================
	OnLinkUserDone
	================
	Atiende la respuesta del server al vincular un usuario anónimo con email.
	*/
    private void OnLinkUserDone(RegistrationResponse response)
    {
        // The popup is hidden before listeners are notified, whatever the result.
        Hide();
        bool success = !response.HasErrors;

        if (EmailLink != null)
        {
            EmailLink(success, mEmail);
        }

        // After a successful registration the display name is sent again in a separate details
        // request. Account.Instance.Name changes only if that second request succeeds.
        if (success && !string.IsNullOrEmpty(mName))
        {
            ChangeUserDetailsRequest request = new ChangeUserDetailsRequest();
            request.SetDisplayName(mName);

            request.Send(OnUpdateUserDone);
        }
    }

	/*
	================
	OnUpdateUserDone
	================
	Atiende la respuesta del server al actualizar el nombre de un usuario.
	*/
    private void OnUpdateUserDone(ChangeUserDetailsResponse response)
    {
        if (!response.HasErrors)
        {
            // Uses mName as it is now, which the input field may have changed after the request
            // was sent.
            Account.Instance.Name = mName;
        }
    }
    #endregion
}
