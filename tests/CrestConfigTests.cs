using System.Linq;
using GameSparks;
using Xunit;

/// <summary>Crest editor and configuration (issue 13), from the start scene through the menu.</summary>
public class CrestConfigTests
{
    [Fact]
    public void TheSettingsChangeLanguageSoundAndMusicShowHelpLinkTheGuestChangeThePasswordAndLogOut()
    {
        GameRun.Start();
        GameRun.Call("ConfigClick");
        GameRun.Call("ConfigOptionBehaviour.NextOption");
        GameRun.Call("ChangeLanguage");
        Assert.Equal("es", (string)GameRun.Sent("setlanguaje").Single().Attributes["languaje"]);
        Assert.Contains("languageOption/optionValue: Español", GameRun.Screen);
        bool sound = ConfigBehaviour.Instance.Sound, music = ConfigBehaviour.Instance.Music;
        GameRun.Call("ToggleSound");
        GameRun.Call("ToggleMusic");
        Assert.Equal((!sound, !music), (ConfigBehaviour.Instance.Sound, ConfigBehaviour.Instance.Music));
        GameRun.Call("OnHelpTabClicked");
        Assert.Contains("HelpComponentBehaviour/idLabel: u1", GameRun.Screen);
        GameRun.Call("OnOptionsTabClicked");

        GameRun.Call("LinkWithEmail");
        foreach (string call in new[] { "SetName Coach_9", "SetEmail coach@club.com", "SetEmailConfirm coach@club.com", "SetPass secret1", "SetPassConfirm secret1", "LinkWithEmail" })
        {
            GameRun.Call("LinkWithEmailPopupBehaviour." + call);
        }
        Assert.Equal("coach@club.com", GameServer.Received.Last(r => r.Type == "RegistrationRequest").Attributes["userName"]);
        Assert.True(Account.Instance.EmailCredentials);
        Assert.Equal("Coach_9", Account.Instance.Name);
        Assert.Contains("userEmailLabel: coach@club.com", GameRun.Screen);
        GameRun.Call("WarningPopupBehaviour.Accept");

        GameRun.Call("ChangePass");
        foreach (string call in new[] { "SetEmail coach@club.com", "SetPass secret1", "SetNewPass secret2", "SetNewPassConfirm secret2", "ChangePassword" })
        {
            GameRun.Call("ChangePasswordPopupBehaviour." + call);
        }
        Assert.Equal("secret2", GameServer.Received.Last(r => r.Type == "ChangeUserDetailsRequest").Attributes["newPassword"]);
        Assert.Contains(Localization.Instance.Get("change_pass_success"), GameRun.Screen);
        GameRun.Call("WarningPopupBehaviour.Accept");

        int registrations = GameServer.Received.Count(r => r.Type == "RegistrationRequest");
        GameRun.Call("ConfigComponentBehaviour.Logout");
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal(registrations + 1, GameServer.Received.Count(r => r.Type == "RegistrationRequest"));
        Assert.False(ConfigSceneBehaviour.Instance.gameObject.activeSelf);
        GameRun.NoErrors();
    }

    [Fact]
    public void BadInputSendsNothingARefusedPasswordChangeSaysSoAndRecoveryWaitsOnAGoodEmail()
    {
        GameRun.Start(GameRun.Data(("requests/ChangeUserDetailsRequest.json", "{\"error\": {\"oldPassword\": \"WRONG\"}}")));
        GameRun.Call("ConfigClick");
        GameRun.Call("LinkWithEmail");
        foreach (string call in new[] { "SetName Coach_9", "SetEmail coach@club.com", "SetEmailConfirm coach@club.es", "SetPass secret1", "SetPassConfirm secret1", "LinkWithEmail" })
        {
            GameRun.Call("LinkWithEmailPopupBehaviour." + call);
        }
        Assert.Single(GameServer.Received, r => r.Type == "RegistrationRequest");
        Assert.False(Account.Instance.EmailCredentials);
        GameRun.Call("WarningPopupBehaviour.Accept");

        GameRun.Call("ChangePass");
        foreach (string call in new[] { "SetEmail coach@club.com", "SetPass secret1", "SetNewPass secret2", "SetNewPassConfirm secret2", "ChangePassword" })
        {
            GameRun.Call("ChangePasswordPopupBehaviour." + call);
        }
        Assert.Contains("could not be changed", GameRun.Screen);
        GameRun.Call("WarningPopupBehaviour.Accept");

        var recover = GameRun.Find<RecoverPopupBehaviour>();
        recover.Show();
        GameRun.Call("RecoverPopupBehaviour.SetEmail coach@club");
        GameRun.Call("RecoverPopupBehaviour.Recover");
        Assert.False(GameRun.Find<ShortLoadingPopupBehaviour>().IsActive);
        GameRun.Call("WarningPopupBehaviour.Accept");
        GameRun.Call("RecoverPopupBehaviour.SetEmail coach@club.com");
        GameRun.Call("RecoverPopupBehaviour.Recover");
        Assert.True(GameRun.Find<ShortLoadingPopupBehaviour>().IsActive);
    }
}
