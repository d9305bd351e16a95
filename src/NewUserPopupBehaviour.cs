/*
 * Collects sign-up form input through setter methods, validates it, registers the account on the
 * GameSparks backend, and then logs in with the same email and password. Control runs from NewUser
 * to OnNewUserDone to OnLoginDone. If either request fails, the loading popup is hidden and a
 * server error is reported. If both succeed, OnAuthenticationDone is raised. The popup starts
 * hidden because Awake calls Hide.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.UI;

public class NewUserPopupBehaviour : MonoBehaviour
{
    /// <summary>
    /// Raised only after both registration and the follow-up login succeed; this class does not
    /// hide the loading popup on that path.
    /// </summary>
    public event Action OnAuthenticationDone;

    [SerializeField] private Toggle legalToggle;
    [SerializeField] private string privacyPoliciesUrl;

    /// <summary>
    /// Each form value starts empty until its matching setter is called.
    /// </summary>
    private string mName = string.Empty;
    private string mEmail = string.Empty;
    private string mEmailConfirm = string.Empty;
    private string mPass = string.Empty;
    private string mPassConfirm = string.Empty;
    
    private void Awake()
    {
        Hide();
    }
    
    public void SetName(string name)
    {
        mName = name;
    }
    
    public void SetEmail(string email)
    {
        mEmail = email;
    }
    
    public void SetEmailConfirm(string email)
    {
        mEmailConfirm = email;
    }
    
    public void SetPass(string pass)
    {
        mPass = pass;
    }
    
    public void SetPassConfirm(string pass)
    {
        mPassConfirm = pass;
    }
    
    /// <summary>
    /// The loading popup is shown before the checks run. Because &amp;&amp; short-circuits,
    /// checking stops at the first failing rule and the later rules are not evaluated. The email
    /// doubles as the backend user name.
    /// </summary>
    public void NewUser()
    {
        LoadingPopupBehaviour.Instance.Show(false, null);
        if (LoginValidations.ValidateName(mName)
            && LoginValidations.ValidateEmail(mEmail)
            && LoginValidations.ValidateEmailConfirm(mEmail, mEmailConfirm)
            && LoginValidations.ValidatePass(mPass)
            && LoginValidations.ValidatePassConfirm(mPass, mPassConfirm)
            && LoginValidations.ValidateLegal(legalToggle))
        {
            new RegistrationRequest()
                .SetDisplayName(mName)
                .SetPassword(mPass)
                .SetUserName(mEmail)
                .Send(OnNewUserDone);
            
            var req = new GetDownloadableRequest();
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

    public void ShowPrivacyPolicies()
    {
        Application.OpenURL(privacyPoliciesUrl);
    }

    private void OnNewUserDone(RegistrationResponse response)
    {
        // After a successful registration, it authenticates with the stored email and password, so
        // those fields must not change between the two requests.
        if (!response.HasErrors)
        {
            new AuthenticationRequest()
                .SetUserName(mEmail)
                .SetPassword(mPass)
                .Send(OnLoginDone);
        }
        else
        {
            LoadingPopupBehaviour.Instance.Hide(false);
            // create_t marks this failure as happening at account creation; OnLoginDone passes
            // login_t instead.
            ErrorHandler.Instance.ServerError(0, null, null, ErrorHandler.auth_type.create_t);
        }
    }

    private void OnLoginDone(AuthenticationResponse response)
    {
        if (!response.HasErrors)
        {
            if (OnAuthenticationDone != null)
            {
                OnAuthenticationDone();
            }
        }
        else
        {
            LoadingPopupBehaviour.Instance.Hide(false);
            ErrorHandler.Instance.ServerError(0, null, null, ErrorHandler.auth_type.login_t);
        }
    }
}
