using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

/// <summary>
/// The player's session and the player's own data (UserMe, read from getme). A new player is
/// registered as a guest; a known one signs in again with the session kept in PlayerPrefs.
/// Setting a value that a screen shows raises its Change event.
/// </summary>
public class Account : MonoBehaviour {

    // The key under which the guest's user name, also its password, is kept. Clearing it makes the next login a new player.
    private const string SESSION_KEY = "gd_session_token";
    private const string GUEST_NAME = "guest";

    private static Account mInstance;

    private UserMe mUserMe;
    private Action mOnLoginDone;

    public event Action OnLogin;
    public event Action<int> CreditsChange;
    public event Action<int> CardCreditsChange;
    public event Action<int> TicketsChange;
    public event Action<int> EnergyDrinksChange;
    public event Action<int> ScoutChange;
    public event Action<int> MedicChange;
    public event Action<int> LawyerChange;
    public event Action<int> FieldAssistantChange;
    public event Action HasPacketsChange;

    public static Account Instance {
        get { return mInstance; }
    }

    private void Awake() {
        if (mInstance == null) {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
            // A sign-up signs in on its own; the player is then read as after Login.
            foreach (NewUserPopupBehaviour popup in Resources.FindObjectsOfTypeAll<NewUserPopupBehaviour>()) {
                popup.OnAuthenticationDone += () => BackendRequests.UserMeRequest(OnUserMeDone);
            }
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Signs in (registering a guest first when no session is kept), reads the player with getme,
    /// then goes to the start scene, or to the tutorial while it is not finished. Each failure
    /// shows its error and accepting it tries again.
    /// </summary>
    public void Login(Action onDone) {
        mOnLoginDone = onDone;
        LoadingPopupBehaviour.Instance.Show();

        string session = PlayerPrefs.GetString(SESSION_KEY);
        if (string.IsNullOrEmpty(session)) {
            session = Guid.NewGuid().ToString("N");
            new RegistrationRequest()
                .SetDisplayName(GUEST_NAME)
                .SetPassword(session)
                .SetUserName(session)
                .Send((RegistrationResponse response) => {
                    if (!response.HasErrors) {
                        PlayerPrefs.SetString(SESSION_KEY, session);
                        Authenticate(session);
                    } else {
                        ErrorHandler.Instance.ServerError(0, null, Retry, ErrorHandler.auth_type.create_t);
                    }
                });
        } else {
            Authenticate(session);
        }
    }

    public void Logout() {
        PlayerPrefs.DeleteKey(SESSION_KEY);
        ScenesManagerBehaviour.Instance.GoToLoginScene();
    }

    private void Retry() {
        Login(mOnLoginDone);
    }

    private void Authenticate(string session) {
        new AuthenticationRequest()
            .SetUserName(session)
            .SetPassword(session)
            .Send((AuthenticationResponse response) => {
                if (!response.HasErrors) {
                    BackendRequests.UserMeRequest(OnUserMeDone);
                } else {
                    ErrorHandler.Instance.ServerError(0, null, Retry, ErrorHandler.auth_type.login_t);
                }
            });
    }

    private void OnUserMeDone(bool ok, object data) {
        Dictionary<string, object> dict = data as Dictionary<string, object>;
        UserMe userMe = ok ? new UserMe(dict) : null;
        if (userMe == null || userMe.RetrievingInfoError) {
            ErrorHandler.Instance.ServerError(0, ok ? null : dict, Retry, ErrorHandler.auth_type.none);
            return;
        }

        mUserMe = userMe;
        TutorialProgressBackend = userMe.TutorialProgress;
        TutorialProgressLocal = userMe.TutorialProgress;

        if (OnLogin != null) {
            OnLogin();
        }
        if (mOnLoginDone != null) {
            mOnLoginDone();
        }
        // The loading popup stays up for the next scene, which hides it once it is ready.
        if (IsTutorialFinished) {
            ScenesManagerBehaviour.Instance.GoToStartScene();
        } else {
            ScenesManagerBehaviour.Instance.GoToNextTutorialScene();
        }
    }

    public UserMe UserMe { get { return mUserMe; } }

    public string Id { get { return mUserMe.Id; } }
    public string Name { get { return mUserMe.Name; } set { mUserMe.Name = value; } }
    public string TeamName { get { return mUserMe.TeamName; } set { mUserMe.TeamName = value; } }
    public int TeamRate { get { return mUserMe.TeamRate; } set { mUserMe.TeamRate = value; } }
    public Crest Crest { get { return mUserMe.Crest; } set { mUserMe.Crest = value; } }
    public Jersey Jersey { get { return mUserMe.Jersey; } set { mUserMe.Jersey = value; } }
    public int Level { get { return mUserMe.Level; } set { mUserMe.Level = value; } }
    public int Xp { get { return mUserMe.Xp; } set { mUserMe.Xp = value; } }
    public float XpProgress { get { return Util.CalculateXpProgress(Level, Xp); } }
    public List<Player> LineUp { get { return mUserMe.Lineup; } }
    public string Formation { get { return mUserMe.Formation; } set { mUserMe.Formation = value; } }
    public int Tactic { get { return mUserMe.Tactic; } set { mUserMe.Tactic = value; } }
    public StatePlayersInfo State { get { return mUserMe.State; } set { mUserMe.State = value; } }
    public StateTrainingsInfo StateTrainings { get { return mUserMe.StateTrainings; } }
    public int TrainningPoints { get { return mUserMe.TrainingPoints; } set { mUserMe.TrainingPoints = value; } }
    public int MaxTrainingPoints { get { return mUserMe.MaxTrainingPoints; } set { mUserMe.MaxTrainingPoints = value; } }
    public int MaxQuality { get { return mUserMe.MaxQuality; } set { mUserMe.MaxQuality = value; } }
    public int CurrentStadium { get { return mUserMe.CurrentStadium; } set { mUserMe.CurrentStadium = value; } }

    public int Achievements { get { return mUserMe.Achievements; } set { mUserMe.Achievements = value; } }
    public int Story { get { return mUserMe.Story; } set { mUserMe.Story = value; } }
    public int StoryChapter { get { return mUserMe.StoryChapter; } }
    public int StoryTrophy { get { return mUserMe.StoryTrophy; } }
    public int Trophies { get { return mUserMe.Trophies; } }
    public int Album { get { return mUserMe.Album; } set { mUserMe.Album = value; } }
    public int WonGames { get { return mUserMe.WonGames; } set { mUserMe.WonGames = value; } }
    public int Games { get { return mUserMe.Games; } set { mUserMe.Games = value; } }

    // Percentage of the matches played that were won, 0 before the first match.
    public int WinRate { get { return Games > 0 ? WonGames * 100 / Games : 0; } }

    public bool IsEnrolledInSuperCup { get { return mUserMe.IsEnrolledInSuperCup; } set { mUserMe.IsEnrolledInSuperCup = value; } }
    public bool HasActiveSupercup { get { return mUserMe.HasActiveSupercup; } set { mUserMe.HasActiveSupercup = value; } }

    public string Email { get { return mUserMe.Email; } }
    public bool EmailCredentials { get { return mUserMe.EmailCredentials; } set { mUserMe.EmailCredentials = value; } }
    public bool FacebookCredentials { get { return mUserMe.FacebookCredentials; } set { mUserMe.FacebookCredentials = value; } }
    public bool GoogleCredentials { get { return mUserMe.GoogleCredentials; } set { mUserMe.GoogleCredentials = value; } }

    // A guest has no credentials linked yet.
    public bool IsGuest {
        get { return !EmailCredentials && !FacebookCredentials && !GoogleCredentials; }
    }

    public int TutorialProgressBackend { get; set; }
    public int TutorialProgressLocal { get; set; }

    // Saving a step stores the next index, so the local progress reaches the count once the last one is saved.
    public bool IsTutorialFinished {
        get { return TutorialProgressLocal >= Consts.FORCED_TUTORIALS_MAX_INDEX; }
    }

    public int Credits {
        get { return mUserMe.Credits; }
        set { mUserMe.Credits = value; if (CreditsChange != null) CreditsChange(value); }
    }

    public int CardCredits {
        get { return mUserMe.CardCredits; }
        set { mUserMe.CardCredits = value; if (CardCreditsChange != null) CardCreditsChange(value); }
    }

    public int Tickets {
        get { return mUserMe.Tickets; }
        set { mUserMe.Tickets = value; if (TicketsChange != null) TicketsChange(value); }
    }

    public int EnergyDrinks {
        get { return mUserMe.EnergyDrinks; }
        set { mUserMe.EnergyDrinks = value; if (EnergyDrinksChange != null) EnergyDrinksChange(value); }
    }

    public int Scouts {
        get { return mUserMe.Scouts; }
        set { mUserMe.Scouts = value; if (ScoutChange != null) ScoutChange(value); }
    }

    public int Medics {
        get { return mUserMe.Medics; }
        set { mUserMe.Medics = value; if (MedicChange != null) MedicChange(value); }
    }

    public int Lawyers {
        get { return mUserMe.Lawyers; }
        set { mUserMe.Lawyers = value; if (LawyerChange != null) LawyerChange(value); }
    }

    public int FieldAssistants {
        get { return mUserMe.FieldAssistants; }
        set { mUserMe.FieldAssistants = value; if (FieldAssistantChange != null) FieldAssistantChange(value); }
    }

    public bool HasPackets {
        get { return mUserMe.HasPackets; }
        set { mUserMe.HasPackets = value; if (HasPacketsChange != null) HasPacketsChange(); }
    }
}
