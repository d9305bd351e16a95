using System.IO;
using System.Linq;
using GameSparks;
using Xunit;

/// <summary>Start-up and login (issues 4 and 6): from the first scene to the start scene through the start.</summary>
public class StartTests
{
    [Fact]
    public void AFirstRunLoadsTheBundlesRegistersAGuestAndReachesTheStartScene()
    {
        GameRun.Start();
        Assert.Equal("StartScene", GameRun.Scene);
        Assert.Equal(new[] { "GetDownloadableRequest", "RegistrationRequest", "AuthenticationRequest", "LogEventRequest" },
            GameServer.Received.Select(r => r.Type).Distinct());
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
        GameServer.Reset();
        Account.Instance.Login(null);
        UnityEngine.Engine.Settle();
        Assert.DoesNotContain(GameServer.Received, r => r.Type == "RegistrationRequest");
        Assert.Equal("AuthenticationRequest", GameServer.Received[0].Type);
        Assert.Single(GameRun.Sent("getme"));
        Assert.Equal("StartScene", GameRun.Scene);
    }

    [Fact]
    public void AServerErrorAtLoginShowsTheWarningAndAcceptingItTriesAgain()
    {
        string data = GameRun.Data(("events/getme.json", "{\"error\":{\"code\":\"ERR001\"}}"));
        string good = File.ReadAllText(Path.Combine(GameRun.ShippedData, "events", "getme.json"));
        GameRun.Start(data);
        Assert.Equal("LoginScene", GameRun.Scene);
        Assert.True(WarningPopupBehaviour.Instance.gameObject.activeSelf);

        File.WriteAllText(Path.Combine(data, "events", "getme.json"), good);
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal("StartScene", GameRun.Scene);
    }

    [Fact]
    public void TheLoadingScreenHasTheShippedTextsBeforeTheLanguagesBundle()
    {
        GameRun.Start(GameRun.Data(("downloadables/androidmanifest", "missing")));
        Assert.Contains("LoadBundlesSceneBehaviour/progressLbl: Downloading the stadium 1/1", GameRun.Screen);
        Assert.Contains("WarningPopupBehaviour/titleLabel: DOWNLOAD FAILED", GameRun.Screen);
    }

    [Fact]
    public void LoginValidationsRefuseEachKindOfBadInput()
    {
        GameRun.Start();
        Assert.True(LoginValidations.ValidateName("Striker_9"));
        Assert.False(LoginValidations.ValidateName("abc"));
        Assert.Contains("between 4 and 20", GameRun.Screen);
        Assert.False(LoginValidations.ValidateName("bad name!"));
        Assert.False(LoginValidations.ValidateName("9lives"));
        Assert.True(LoginValidations.ValidateEmail("coach@club.com"));
        Assert.False(LoginValidations.ValidateEmail("coach@club"));
        Assert.False(LoginValidations.ValidateEmailConfirm("coach@club.com", "coach@club.es"));
        Assert.True(LoginValidations.ValidatePass("secret1"));
        Assert.False(LoginValidations.ValidatePass("short"));
        Assert.False(LoginValidations.ValidatePassConfirm("secret1", "secret2"));
        Assert.False(LoginValidations.ValidateNewPassConfirm("secret1", "secret2"));
        var legal = new UnityEngine.GameObject("legal").AddComponent<UnityEngine.UI.Toggle>();
        Assert.False(LoginValidations.ValidateLegal(legal));
        legal.isOn = true;
        Assert.True(LoginValidations.ValidateLegal(legal));
    }
}
