/*
 * Plays the crest editor and the settings screen through GameRun, checking the requests that reach
 * GameServer and what Account keeps afterwards. Editor choices are made by calling handlers on
 * objects picked by path, where a clone's bracketed index picks the grid tile. Leaving the editor
 * with StartClick is what sends the crest; with an error reply the scene stays until the warning
 * is accepted. Registration and user-detail requests are looked up by Type in GameServer.Received,
 * while event requests go through GameRun.Sent by key.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Crest editor and configuration, from the start scene through the menu.</summary>
public class CrestConfigTests
{
    /// <summary>
    /// Every T on the objects AllObjects(false) returns, used to count how many tiles the current
    /// editor mode shows.
    /// </summary>
    static List<T> Shown<T>() where T : Component
    {
        return Engine.AllObjects(false).SelectMany(g => g.GetComponents<T>()).ToList();
    }

    static Dictionary<string, object> Part(Dictionary<string, object> info, string part)
    {
        // Casts one nested part of the sent attributes, such as crest, jersey or head, to a
        // dictionary; a part that is not there throws KeyNotFoundException.
        return (Dictionary<string, object>)info[part];
    }

    [Fact]
    public void TheEditorPicksElementsAndColoursAndSavesCrestJerseyAndNameOnLeaving()
    {
        GameRun.Start();
        GameRun.Call("CreateCrestClick");
        // The editor opens with 9 crest element tiles, and crestMode Button1 narrows them to 3.
        Assert.Equal(9, Shown<CrestElementBehaviour>().Count);
        GameRun.Call("OnRandomCrestClicked");
        GameRun.Call("CreateCrestBehaviour.OnCrestsConfigButtonPressed CreateCrestBehaviour/crestMode/Button1");
        Assert.Equal(3, Shown<CrestElementBehaviour>().Count);
        // Element tile [3] and colour tile [5] arrive as head id "3" and colour "5", both strings;
        // jersey Button1 with colour tile [3] gives arms "3".
        GameRun.Call("CreateCrestBehaviour/crestElementGrid/CrestElement(Clone)[3]/CrestElementBehaviour.OnElementClick");
        GameRun.Call("CreateCrestBehaviour/crestElementColorGrid/CrestColorItem(Clone)[5]/CrestColorItemBehaviour.OnColorClicked");
        GameRun.Call("CreateCrestBehaviour.OnJerseyConfigButtonPressed CreateCrestBehaviour/jerseyMode/Button1");
        GameRun.Call("CreateCrestBehaviour/jerseyElementColorGrid/CrestColorItem(Clone)[3]/CrestColorItemBehaviour.OnColorClicked");
        GameRun.Call("CreateCrestBehaviour.OnTeamNameChanged Harbour_United");

        // StartClick both leaves the editor and sends setcrest once, and the team name and head id
        // also land on Account.
        GameRun.Call("StartClick");
        Assert.Equal("StartScene", GameRun.Scene);
        var sent = GameRun.Sent("setcrest").Single().Attributes;
        Assert.Equal("Harbour_United", sent["teamName"]);
        Assert.Equal("3", Part(sent, "jersey")["arms"]);
        var head = Part(Part(sent, "crest"), "head");
        Assert.Equal(("3", "5"), ((string)head["id"], (string)head["color"]));
        Assert.Equal(("Harbour_United", "3"), (Account.Instance.TeamName, Account.Instance.Crest.Head.Id));
        GameRun.NoErrors();
    }

    [Fact]
    public void APartRemovedWithTheNoElementTileIsSavedWithoutIt()
    {
        GameRun.Start();
        GameRun.Call("CreateCrestClick");
        // crestMode Button2 selects the foot. Its no-element tile clears the id, so foot is sent
        // with a null id while its colour, "2", is kept.
        GameRun.Call("CreateCrestBehaviour.OnCrestsConfigButtonPressed CreateCrestBehaviour/crestMode/Button2");
        GameRun.Call("NoCrestElementBehaviour.OnElementClick");
        GameRun.Call("StartClick");
        var foot = Part(Part(GameRun.Sent("setcrest").Single().Attributes, "crest"), "foot");
        Assert.Equal((null, "2"), ((string)foot["id"], (string)foot["color"]));
        Assert.Null(Account.Instance.Crest.Foot.Id);
        GameRun.NoErrors();
    }

    [Fact]
    public void ATeamNameIsCheckedForLengthCharactersAndFirstLetterAndABadOneSavesTheAccountName()
    {
        GameRun.Start();
        // Each failed check leaves its own message on screen: "abc" is under 4 characters,
        // "a.b.c.d" has dots, and "9lives" starts with a digit. "Red Lions" passes, so a space is
        // allowed.
        Assert.False(CreateCrestBehaviour.ValidateName("abc"));
        Assert.Contains("between 4 and 20", GameRun.Screen);
        Assert.False(CreateCrestBehaviour.ValidateName("a.b.c.d"));
        Assert.Contains("only have letters", GameRun.Screen);
        Assert.False(CreateCrestBehaviour.ValidateName("9lives"));
        Assert.Contains("start with a letter", GameRun.Screen);
        Assert.True(CreateCrestBehaviour.ValidateName("Red Lions"));
        GameRun.Call("WarningPopupBehaviour.Accept");

        GameRun.Call("CreateCrestClick");
        // "FC" has two characters, too short, so the save falls back to the account name "guest",
        // both in the request and on Account.
        GameRun.Find<CreateCrestBehaviour>().OnTeamNameChanged("FC");
        GameRun.Call("StartClick");
        Assert.Equal("guest", GameRun.Sent("setcrest").Single().Attributes["teamName"]);
        Assert.Equal("guest", Account.Instance.TeamName);
    }

    [Fact]
    public void WhenTheServerRefusesTheSaveTheErrorShowsTheAccountKeepsItsNameAndTheMoveGoesOn()
    {
        // With setcrest answered by an error, StartClick stays in CreateCrestScene with a warning.
        // Only accepting the warning moves on, and the team name stays "Guest FC".
        GameRun.Start(GameRun.Data(("events/setcrest.json", "{\"error\": {\"error\": \"server_error\"}}")));
        GameRun.Call("CreateCrestClick");
        GameRun.Find<CreateCrestBehaviour>().OnTeamNameChanged("Harbour_United");
        GameRun.Call("StartClick");
        Assert.Equal("CreateCrestScene", GameRun.Scene);
        Assert.True(WarningPopupBehaviour.Instance.gameObject.activeSelf);
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal("StartScene", GameRun.Scene);
        Assert.Equal("Guest FC", Account.Instance.TeamName);
    }

    [Fact]
    public void TheSettingsChangeLanguageSoundAndMusicShowHelpLinkTheGuestChangeThePasswordAndLogOut()
    {
        GameRun.Start();
        GameRun.Call("ConfigClick");
        // NextOption moves the language option one step, here to Spanish, and ChangeLanguage sends
        // "es" and relabels the option Español.
        GameRun.Call("ConfigOptionBehaviour.NextOption");
        GameRun.Call("ChangeLanguage");
        Assert.Equal("es", (string)GameRun.Sent("setlanguaje").Single().Attributes["languaje"]);
        Assert.Contains("languageOption/optionValue: Español", GameRun.Screen);
        // Sound and music both start on, and each toggle flips only its own flag.
        bool sound = ConfigBehaviour.Instance.Sound, music = ConfigBehaviour.Instance.Music;
        Assert.True(sound && music);
        GameRun.Call("ToggleSound");
        GameRun.Call("ToggleMusic");
        Assert.Equal((!sound, !music), (ConfigBehaviour.Instance.Sound, ConfigBehaviour.Instance.Music));
        GameRun.Call("OnHelpTabClicked");
        // The help tab shows the user's id, u1 in the shipped data.
        Assert.Contains("HelpComponentBehaviour/idLabel: u1", GameRun.Screen);
        GameRun.Call("OnOptionsTabClicked");

        GameRun.Call("LinkWithEmail");
        // Each entry is a popup handler and its argument, called in the order a player fills the
        // form, and the last one submits. The registration request carries the email as userName,
        // while Account takes the name and sets EmailCredentials.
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
        // The change request carries the new password, and the localized success text is shown.
        Assert.Equal("secret2", GameServer.Received.Last(r => r.Type == "ChangeUserDetailsRequest").Attributes["newPassword"]);
        Assert.Contains(Localization.Instance.Get("change_pass_success"), GameRun.Screen);
        GameRun.Call("WarningPopupBehaviour.Accept");

        // Registrations are counted before logging out: accepting the logout warning sends exactly
        // one more RegistrationRequest and closes the settings scene.
        int registrations = GameServer.Received.Count(r => r.Type == "RegistrationRequest");
        GameRun.Call("ConfigComponentBehaviour.Logout");
        GameRun.Call("WarningPopupBehaviour.Accept");
        Assert.Equal(registrations + 1, GameServer.Received.Count(r => r.Type == "RegistrationRequest"));
        Assert.False(ConfigSceneBehaviour.Instance.gameObject.activeSelf);
        GameRun.NoErrors();
    }

    [Fact]
    public void TheCreditsOpenFromTheHelpTabAndTheMenuLeavesThem()
    {
        GameRun.Start();
        GameRun.Call("ConfigClick");
        GameRun.Call("OnHelpTabClicked");
        // GoToCredits leaves the settings, deactivating ConfigSceneBehaviour, and the menu's
        // StartClick leads back from CreditsScene.
        GameRun.Call("HelpComponentBehaviour.GoToCredits");
        Assert.Equal("CreditsScene", GameRun.Scene);
        Assert.False(ConfigSceneBehaviour.Instance.gameObject.activeSelf);
        GameRun.Call("StartClick");
        Assert.Equal("StartScene", GameRun.Scene);
        GameRun.NoErrors();
    }

    [Fact]
    public void BadInputSendsNothingARefusedPasswordChangeSaysSoAndRecoverySendsAGoodEmail()
    {
        // Only the password change is answered with an error, on oldPassword; registration and
        // recovery keep the shipped replies.
        GameRun.Start(GameRun.Data(("requests/ChangeUserDetailsRequest.json", "{\"error\": {\"oldPassword\": \"WRONG\"}}")));
        GameRun.Call("ConfigClick");
        GameRun.Call("LinkWithEmail");
        foreach (string call in new[] { "SetName Coach_9", "SetEmail coach@club.com", "SetEmailConfirm coach@club.es", "SetPass secret1", "SetPassConfirm secret1", "LinkWithEmail" })
        {
            GameRun.Call("LinkWithEmailPopupBehaviour." + call);
        }
        // The confirmation differs from the email, so no request goes out; the one
        // RegistrationRequest found was sent at the start.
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
        // An address without its domain ending is refused before any request and leaves no loading
        // popup open. The full address then sends resetpassword and shows the success text.
        GameRun.Call("RecoverPopupBehaviour.SetEmail coach@club");
        GameRun.Call("RecoverPopupBehaviour.Recover");
        Assert.False(GameRun.Find<ShortLoadingPopupBehaviour>().IsActive);
        GameRun.Call("WarningPopupBehaviour.Accept");
        GameRun.Call("RecoverPopupBehaviour.SetEmail coach@club.com");
        GameRun.Call("RecoverPopupBehaviour.Recover");
        Assert.Equal("coach@club.com", GameRun.Sent("resetpassword").Single().Attributes["email"]);
        Assert.False(GameRun.Find<ShortLoadingPopupBehaviour>().IsActive);
        Assert.Contains(Localization.Instance.Get("reset_password_success"), GameRun.Screen);
    }
}
