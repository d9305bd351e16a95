/*
 * Covers start-up: bundles and a guest registration on a first run, a second sign-in with the kept
 * session, a login error retried from its warning, a failed download, the field checks of
 * LoginValidations and a full sign-up from the config screen. Tests read GameServer.Received for
 * the requests in order and GameRun.Scene for where the run ends. GameServer.Reset clears the
 * requests recorded so far, so later checks see only what follows it.
 */
using System.IO;
using System.Linq;
using GameSparks;
using Xunit;

/// <summary>Start-up and login: from the first scene to the start scene through the start.</summary>
public class StartTests
{
    [Fact]
    public void AFirstRunLoadsTheBundlesRegistersAGuestAndReachesTheStartScene()
    {
        GameRun.Start();
        Assert.Equal("StartScene", GameRun.Scene);
        // Distinct keeps first-appearance order, so this fixes both which request types are sent
        // and the order each first appears: downloadables, registration, authentication, then
        // events.
        Assert.Equal(new[] { "GetDownloadableRequest", "RegistrationRequest", "AuthenticationRequest", "LogEventRequest" },
            GameServer.Received.Select(r => r.Type).Distinct());
        // A first run registers a guest whose team is Guest FC.
        Assert.Equal("Guest FC", Account.Instance.TeamName);
        Assert.True(Account.Instance.IsGuest);
        GameRun.Call("ManagerClick");
        Assert.Equal("ManagerScene", GameRun.Scene);
        GameRun.NoErrors();
    }

    [Fact]
    public void AKnownPlayerSignsInWithTheKeptSessionWithoutRegistering()
    {
        GameRun.Start();
        // Reset drops the first run's requests; Login(null) then signs in again with what that run
        // kept, so authentication comes first and no registration follows.
        GameServer.Reset();
        Account.Instance.Login(null);
        UnityEngine.Engine.Settle();
        Assert.DoesNotContain(GameServer.Received, r => r.Type == "RegistrationRequest");
        Assert.Equal("AuthenticationRequest", GameServer.Received[0].Type);
        // getme is read exactly once on this sign-in.
        Assert.Single(GameRun.Sent("getme"));
        Assert.Equal("StartScene", GameRun.Scene);
    }

    [Fact]
    public void AServerErrorAtLoginShowsTheWarningAndAcceptingItTriesAgain()
    {
        // Data returns a folder path that is written again below; getme starts as an error reply.
        string data = GameRun.Data(("events/getme.json", "{\"error\":{\"code\":\"ERR001\"}}"));
        string good = File.ReadAllText(Path.Combine(GameRun.ShippedData, "events", "getme.json"));
        GameRun.Start(data);
        Assert.Equal("LoginScene", GameRun.Scene);
        Assert.True(WarningPopupBehaviour.Instance.gameObject.activeSelf);

        // Writing the shipped getme back into the same folder before accepting lets the retry
        // succeed, so the reply is read again on retry, not only at start.
        File.WriteAllText(Path.Combine(data, "events", "getme.json"), good);
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal("StartScene", GameRun.Scene);
    }

    [Fact]
    public void TheLoadingScreenHasTheShippedTextsBeforeTheLanguagesBundle()
    {
        // The android manifest is replaced by the text "missing", so the download fails and the
        // texts shown are the shipped ones, the languages bundle never loading.
        GameRun.Start(GameRun.Data(("downloadables/androidmanifest", "missing")));
        Assert.Contains("LoadBundlesSceneBehaviour/progressLbl: Downloading the stadium 1/1", GameRun.Screen);
        Assert.Contains("WarningPopupBehaviour/titleLabel: DOWNLOAD FAILED", GameRun.Screen);
    }

    [Fact]
    public void LoginValidationsRefuseEachKindOfBadInput()
    {
        GameRun.Start();
        // Striker_9 passes; names under 4 characters, with a space or !, or starting with a digit,
        // are refused.
        Assert.True(LoginValidations.ValidateName("Striker_9"));
        Assert.False(LoginValidations.ValidateName("abc"));
        Assert.Contains("between 4 and 20", GameRun.Screen);
        Assert.False(LoginValidations.ValidateName("bad name!"));
        Assert.False(LoginValidations.ValidateName("9lives"));
        Assert.True(LoginValidations.ValidateEmail("coach@club.com"));
        Assert.False(LoginValidations.ValidateEmail("coach@club"));
        Assert.False(LoginValidations.ValidateEmailConfirm("coach@club.com", "coach@club.es"));
        // A 7-character password passes and a 5-character one fails.
        Assert.True(LoginValidations.ValidatePass("secret1"));
        Assert.False(LoginValidations.ValidatePass("short"));
        Assert.False(LoginValidations.ValidatePassConfirm("secret1", "secret2"));
        Assert.False(LoginValidations.ValidateNewPassConfirm("secret1", "secret2"));
        // A new Toggle is off, so the legal check fails until isOn is set.
        var legal = new UnityEngine.GameObject("legal").AddComponent<UnityEngine.UI.Toggle>();
        Assert.False(LoginValidations.ValidateLegal(legal));
        legal.isOn = true;
        Assert.True(LoginValidations.ValidateLegal(legal));
    }

    [Fact]
    public void ASignUpRegistersSignsInReadsTheNewAccountAndReachesTheStartScene()
    {
        string data = GameRun.Data();
        GameRun.Start(data);
        string getme = Path.Combine(data, "events", "getme.json");
        // The getme in the run's folder is changed after the start, so the sign-in that follows
        // the registration reads the new email and name.
        File.WriteAllText(getme, File.ReadAllText(getme).Replace("\"email\": \"\"", "\"email\": \"coach@club.com\"")
            .Replace("\"publicName\": \"guest\"", "\"publicName\": \"Striker_9\""));
        GameServer.Reset();
        GameRun.Call("ConfigClick");
        foreach (string line in new[] { "Show", "SetName Striker_9", "SetEmail coach@club.com", "SetEmailConfirm coach@club.com",
            "SetPass secret1", "SetPassConfirm secret1" }) GameRun.Call("NewUserPopupBehaviour." + line);
        // The legal toggle is turned on by calling its isOn setter through its path.
        GameRun.Call("ConfigSceneBehaviour/NewUserPopupBehaviour/legalToggle/Toggle.set_isOn true");
        GameRun.Call("NewUserPopupBehaviour.NewUser");

        // Registration sends the email as userName.
        Assert.Equal("coach@club.com", GameServer.Received[0].Attributes["userName"]);
        // EventKey ?? Type names events by key and other requests by type, so the first three are
        // registration, authentication, then getme.
        Assert.Equal(new[] { "RegistrationRequest", "AuthenticationRequest", "getme" }, GameServer.Received.Take(3).Select(r => r.EventKey ?? r.Type));
        Assert.Single(GameRun.Sent("getnews"));
        Assert.False(LoadingPopupBehaviour.Instance.IsShowing);
        Assert.Contains("userEmailLabel: coach@club.com", GameRun.Screen);
        Assert.Contains("newsTitle: Season two", GameRun.Screen);
        GameRun.Call("ConfigSceneBehaviour.OnHelpTabClicked");
        Assert.Contains("userLabel: Striker_9", GameRun.Screen);
        GameRun.NoErrors();
    }
}
