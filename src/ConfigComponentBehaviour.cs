/*
 * Drives the settings screen: it fills the language, sound and music options from the localization
 * and config singletons, toggles audio, opens the policy links, logs out, and links the account to
 * Facebook or email. Facebook linking is a chain of callbacks: DoLoginFB logs in only when there
 * is no access token, a Graph call then fetches the profile, and a connect request sends the token
 * to the backend. The backend's reply marks the credential, refreshes the buttons and sets the
 * display name. Event subscriptions made in Awake and Start are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections.Generic;

public class ConfigComponentBehaviour : MonoBehaviour {
  private const string YES_KEY = "yes";
  private const string NO_KEY = "no";

  private const string LOGOUT_TITLE = "logout_title";
  private const string LOGOUT_MESSAGE = "logout_message";

  [SerializeField] private string termsAndConditions;
  [SerializeField] private string privacyPolicies;

  [SerializeField] private ConfigOptionBehaviour languageOption;
  [SerializeField] private ConfigOptionBehaviour soundOption;
  [SerializeField] private ConfigOptionBehaviour musicOption;

  [SerializeField] private ChangePasswordPopupBehaviour changePasswordPopup;
  [SerializeField] private LinkWithEmailPopupBehaviour linkWithEmailPopup;
  [SerializeField] private Button fbLinkButton;
  [SerializeField] private Button googleLinkButton;
  [SerializeField] private Button emailLinkButton;
  [SerializeField] private Text userEmailLabel;

  private const string LINK_SUCCESS = "link_success";

  private const string ERROR_INVALID_FACEBOOK_CREDENTIALS = "error_invalid_facebook_credentials";
  private const string ERROR_INVALID_CREDENTIALS = "error_invalid_credentials";
  private const string ERROR_INVALID_GOOGLE_CREDENTIALS = "error_invalid_google_credentials";

  private string mFbUserName = string.Empty;
  private bool googleAlreadySigned;

  private static string[] READ_PERMISSIONS = new string[] { "user_friends" };


  /// <summary>
  /// Awake runs before Start, so the email popup's result handler is attached before the screen is
  /// used.
  /// </summary>
  void Awake()
  {
    linkWithEmailPopup.EmailLink += OnEmailLinkUserDone;
  }

  void OnDestroy()
  {
    linkWithEmailPopup.EmailLink -= OnEmailLinkUserDone;
    // This detaches from the account's login event, so later logins no longer call OnNewLogin on
    // this destroyed component.
    Account.Instance.OnLogin -= OnNewLogin;
  }

  void Start()
  {
    Account.Instance.OnLogin += OnNewLogin;

    // The option's values are the language names, so the option cycles through every language the
    // localization holds, starting at the current one.
    var languages = new List<string>();
    for (int i = 0; i < Localization.Instance.Languages.Count; i++)
    {
      languages.Add(Localization.Instance.Languages[i].name);
    }

    languageOption.InitOption(Localization.Instance.CurrentLanguage, languages.ToArray());

    // Booleans are shown as the localization keys "yes" or "no", because the option's label shows
    // its value as a key; for example, Sound true gives "yes".
    string sound = (ConfigBehaviour.Instance.Sound) ? YES_KEY : NO_KEY;
    soundOption.InitOption(sound);

    string music = (ConfigBehaviour.Instance.Music) ? YES_KEY : NO_KEY;
    musicOption.InitOption(music);

    userEmailLabel.text = Account.Instance.Email;
    AcivateLinkButtons();

    LoadingPopupBehaviour.Instance.Hide();
  }

  public void Logout()
  {
    string title = Localization.Instance.Get(LOGOUT_TITLE, Localization.StringModifier.TO_UPPER);
    string message = Localization.Instance.Get(LOGOUT_MESSAGE);

    // The confirm callback hides the config scene before logging out, and the cancel callback does
    // nothing.
    WarningPopupBehaviour.Instance.Show(title, message, WarningPopupBehaviour.warning_severity_t.warning,
      () =>
      {
        ConfigSceneBehaviour.Instance.Hide();
        Account.Instance.Logout();
      },
      () =>
      {
      }
    );
  }

  public void TermsAndConditions()
  {
    Application.OpenURL(termsAndConditions);
  }

  public void PrivacyPolicies()
  {
    Application.OpenURL(privacyPolicies);
  }

  public void ChangeLanguage()
  {
    // This reads the option's current value, which NextOption or PreviousOption has already moved
    // to a language name.
    Localization.Instance.CurrentLanguage = languageOption.OptionValue;
  }

  public void ToggleMusic()
  {
    // The stored flag is flipped first, and the new value is then passed to the audio manager, so
    // the two stay in step.
    ConfigBehaviour.Instance.Music = !ConfigBehaviour.Instance.Music;
    AudioManager.Instance.EnableMusic(ConfigBehaviour.Instance.Music);
  }

  public void ToggleSound()
  {
    ConfigBehaviour.Instance.Sound = !ConfigBehaviour.Instance.Sound;
    AudioManager.Instance.EnabeSound(ConfigBehaviour.Instance.Sound);
  }

  public void ChangePass()
  {
    changePasswordPopup.Show();
  }

  public void LinkWithFacebook()
  {
    DoLoginFB();
  }

  public void LinkWithEmail()
  {
    linkWithEmailPopup.Show();
  }

  public void LinkWithFirebase()
  {
  }


  void DoLoginFB()
  {

    // An existing access token counts as a live Facebook session, so the login step is skipped and
    // the profile is fetched directly.
    bool initialized = (AccessToken.CurrentAccessToken != null);
    if (!initialized)
    {
      // The login receives this local list, not the static field of the same name.
      List<string> READ_PERMISSIONS = new List<string>() {
          "public_profile",
          "user_friends"
        };

      FB.LogInWithReadPermissions(READ_PERMISSIONS, OnFBLogin);
    }
    else
    {
      FB.API("me?fields=name,email", HttpMethod.GET, OnGetFBUserInfo);
    }
  }

  /// <summary>
  /// Only a result with no error, not cancelled and with non-empty raw text goes on to the Graph
  /// call; an empty raw result does nothing.
  /// </summary>
  void OnFBLogin(ILoginResult result)
  {
    if (result != null)
    {
      if (!string.IsNullOrEmpty(result.Error))
      {
        // Error handling
        string baseError = "Error - Check log for details";
        string errorDetail = "Error Response:\n" + result.Error;

        Debug.LogError(baseError + "\n" + errorDetail);
      }
      else if (result.Cancelled)
      {
        string baseError = "Cancelled - Check log for details";
        string errorDetail = "Cancelled Response:\n" + result.RawResult;

        Debug.LogError(baseError + "\n" + errorDetail);
      }
      else if (!string.IsNullOrEmpty(result.RawResult))
      {
        // Success handling
        FB.API("me?fields=name,email", HttpMethod.GET, OnGetFBUserInfo);
      }
    }
    else
    {
      Debug.LogError(" Facebook Login Error: Response Null");
    }
  }

  void OnGetFBUserInfo(IGraphResult result)
  {
    var dict = result.ResultDictionary;
    var id = dict["id"] as string;
    // The name is kept for OnFacebookLinkUserDone, which uses it as the display name.
    mFbUserName = dict["name"] as string;

    var token = AccessToken.CurrentAccessToken.TokenString;

    GameSparks.Api.Requests.FacebookConnectRequest request = new GameSparks.Api.Requests.FacebookConnectRequest();
    request.SetAccessToken(AccessToken.CurrentAccessToken.TokenString);
    request.SetErrorOnSwitch(true);
    request.Send(OnFacebookLinkUserDone);
  }

  void OnFacebookLinkUserDone(GameSparks.Api.Responses.AuthenticationResponse response)
  {
    // On success the Facebook flag is set before the buttons refresh, so the Facebook link button
    // turns non-interactable.
    if (!response.HasErrors)
    {
      Account.Instance.FacebookCredentials = true;
      AcivateLinkButtons();

      WarningPopupBehaviour.Instance.ShowSuccess(Localization.Instance.Get(LINK_SUCCESS));

      // mFbUserName starts empty, so the display name changes only when the Graph call returned a
      // name; the reply to that request is ignored.
      if (!string.IsNullOrEmpty(mFbUserName))
      {
        var requestName = new GameSparks.Api.Requests.ChangeUserDetailsRequest();
        requestName.SetDisplayName(mFbUserName);
        requestName.Send(null);
      }
    }
    else
    {
      ShowLinkError();
    }
  }

  void OnFirebaseSignInDone(bool success)
  {
  }

  void OnGoogleLinkUserDone(GameSparks.Api.Responses.AuthenticationResponse response)
  {
    if (!response.HasErrors)
    {
      Account.Instance.GoogleCredentials = true;
      AcivateLinkButtons();
      WarningPopupBehaviour.Instance.ShowSuccess(Localization.Instance.Get(LINK_SUCCESS));
    }
    else
    {
      ShowLinkError();
    }
  }

  /// <summary>
  /// This is the email popup's EmailLink handler, and on success it also shows the newly linked
  /// email.
  /// </summary>
  void OnEmailLinkUserDone(bool success, string email)
  {
    if (success)
    {
      Account.Instance.EmailCredentials = true;
      AcivateLinkButtons();
      userEmailLabel.text = email;
      WarningPopupBehaviour.Instance.ShowSuccess(Localization.Instance.Get(LINK_SUCCESS));
    }
    else
    {
      ShowLinkError();
    }
  }

  void ShowLinkError()
  {
  }

  /// <summary>
  /// Each button is interactable only while its method is unlinked; for example,
  /// FacebookCredentials true disables fbLinkButton.
  /// </summary>
  void AcivateLinkButtons()
  {
    fbLinkButton.interactable = !Account.Instance.FacebookCredentials;
    googleLinkButton.interactable = !Account.Instance.GoogleCredentials;
    emailLinkButton.interactable = !Account.Instance.EmailCredentials;
  }

  /// <summary>
  /// This runs on each account login, so the label and buttons reflect the new account.
  /// </summary>
  void OnNewLogin()
  {
    userEmailLabel.text = Account.Instance.Email;
    AcivateLinkButtons();
  }
}
