/*
 * Drives the game's account popups through simulated taps and typing against a server, then checks
 * what the popups show and what the server stored. The helpers chain: Type taps a field, types and
 * runs the player past the popups' one-second check delay, and Next waits until a gated button
 * takes raycasts before clicking it. LogIn creates its user over HTTP with Send before signing in
 * through the popup, while the sign-up helpers walk the Register popup to its code step. The
 * restart tests reset the player and clear the static credentials, so only the saved prefs carry
 * the user over.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class AccountTests : OnlineTest
{
    static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

    // A tap on the field, the text typed ('\b' erases), then the second that the popup's checks wait after typing.
    static void Type(string field, string text)
    {
        Click(field);
        Assert.True(Keyboard.Type(text));
        // 1.2 s is just past the one-second wait, so the field's check has run before the caller
        // reads an error or a button.
        Player.Run(1.2f);
    }

    // Erases the field's text with backspaces.
    static string Erase(string field) => new string('\b', GameObject.Find(field).GetComponent<TMP_InputField>().text.Length);

    // A gated button once the checks have turned it on.
    static void Next(string button)
    {
        // A gated button counts as on once its Image takes raycasts; the failure message names the
        // button.
        Assert.True(Until(() => GameObject.Find(button).GetComponent<Image>().raycastTarget), button);
        Click(button);
    }

    HttpResponseMessage Send(HttpMethod method, string route, string body = null, string name = null, string pass = null)
    {
        var request = new HttpRequestMessage(method, Server.Url + route);
        if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        // HTTP Basic credentials are the base64 of "name:pass" in UTF-8, for example kid:secret1,
        // so the server treats the request as that user.
        if (name != null) request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(name + ":" + pass)));
        // Uses a new client for each request and sends it synchronously; the caller checks the
        // status.
        return new HttpClient().Send(request);
    }

    // The badge, Register, then the name step.
    static void SignUpToTheCode()
    {
        Click("UserBadge");
        Click("RegisterButton");
        NameToTheCode();
    }

    // The name and an avatar, the parent's e-mail: the stand-in mails the code and the popup asks for it.
    static void NameToTheCode()
    {
        // Erase clears whatever the field already holds, so this works on a fresh popup and after
        // earlier names were typed.
        Type("NewUsernameInput", Erase("NewUsernameInput") + "kid");
        // Clicks Avatar1 only once its board has an ID; the sign-up test later expects avatarId
        // avatar1 on the user.
        Assert.True(Until(() => GameObject.Find("Avatar1").GetComponent<AvatarButton>().uiBoard.boardID != null));
        Click("Avatar1");
        Next("UsernameNextButton");
        Type("ParentEmailInput", "parent@example.com");
        Next("ParentEmailNextButton");
        // The tests then read the code from Server.MailedCode for the parent's address.
        Assert.True(Until(() => Text("PanelTitle") == "Secret Code"));
    }

    // A user on the stand-in, then the badge's popup: name, password, Log In.
    void LogIn()
    {
        // Creates kid with password secret1 on the server, so the popup's Log In has an account to
        // find.
        Send(HttpMethod.Post, "v2/users", "{\"userName\":\"kid\",\"userPass\":\"secret1\",\"userEmail\":\"parent@example.com\"}").EnsureSuccessStatusCode();
        Click("UserBadge");
        Type("UsernameInput", "kid");
        Type("PasswordInput", "secret1");
        Next("LoginButton");
        // Logged in means both that the prefs flag is set and that the AccountManager popup has
        // closed.
        Assert.True(Until(() => PrefsManager.Instance.isLoggedIn && GameObject.Find("AccountManager(Clone)") == null));
    }

    [Fact]
    public void SignUpRefusesATakenAndAProfaneNameThenMakesTheAccountWithTheMailedCode()
    {
        BootHome();
        // A name stored as Taken makes the typed "taken" fail, so the name check does not tell
        // case apart.
        Send(HttpMethod.Post, "v2/users", "{\"userName\":\"Taken\",\"userEmail\":\"other@example.com\"}").EnsureSuccessStatusCode();
        Click("UserBadge");
        Click("RegisterButton");
        Type("NewUsernameInput", "taken");
        Assert.True(Until(() => Text("UsernameError") == "Username Already Exists"));
        // Next must not take a tap while the name error shows.
        Assert.False(Pointer.Click(GameObject.Find("UsernameNextButton")));
        Type("NewUsernameInput", Erase("NewUsernameInput") + "damn");
        Assert.True(Until(() => Text("UsernameError") == "Profanity not allowed"));
        Assert.False(Pointer.Click(GameObject.Find("UsernameNextButton")));
        // The reply for a free name comes after the name was edited to a taken one: Next stays off for the new text.
        Assert.True(Keyboard.Type(Erase("NewUsernameInput") + "free"));
        // 1 + 1/60 ≈ 1.017 s is one 60 fps frame past the one-second wait, so the check for "free"
        // has gone out before "taken" is typed.
        Player.Run(1f + 1f / 60);
        Assert.True(Keyboard.Type(Erase("NewUsernameInput") + "taken"));
        var next = GameObject.Find("UsernameNextButton").GetComponent<Image>();
        // Steps up to 40 frames and sleeps 5 ms on each, so the reply for "free" has time to
        // arrive over HTTP; it stops early if Next turns on.
        for (int i = 0; i < 40 && !next.raycastTarget; i++) { Player.Step(); Thread.Sleep(5); }
        Assert.False(next.raycastTarget);
        Assert.True(Until(() => Text("UsernameError") == "Username Already Exists"));
        NameToTheCode();
        // The account made at this step has a password of its own, not one written in the code.
        Assert.NotEqual("PLACEHOLDER_PASSWORD", PrefsManager.Instance.tempPassword);
        // The popup echoes the parent e-mail typed in NameToTheCode.
        Assert.Equal("parent@example.com", Text("ParentEmail"));

        // The code the server recorded for the parent's address, typed as a user would.
        Type("CodeInput", Server.MailedCode("parent@example.com"));
        Click("CodeNextButton");
        Assert.True(Until(() => Text("PanelTitle") == "Finalization"));
        Type("EmailInput", "kid@example.com");
        Type("NewPasswordInput", "secret1");
        Type("VerifyPasswordInput", "secret1");
        // The passwords retyped, then the e-mail made invalid before their check comes: Next waits for the new address's.
        foreach (string field in new[] { "NewPasswordInput", "VerifyPasswordInput", "EmailInput" })
        {
            Assert.True(Pointer.Click(GameObject.Find(field)));
            // "\b1" erases the final 1 of secret1 and types it back, so the passwords still match
            // but their checks restart; the e-mail is cut to the invalid "kid@".
            Assert.True(Keyboard.Type(field == "EmailInput" ? Erase(field) + "kid@" : "\b1"));
            Player.Run(0.3f);
        }
        // By now the new password was edited 1.5 s ago, the verify field 1.2 s ago and the e-mail
        // only 0.9 s ago, so both password checks have had their second while the e-mail's has
        // not.
        Player.Run(0.6f);
        Assert.False(GameObject.Find("FinishNextButton").GetComponent<Image>().raycastTarget);
        Assert.True(Until(() => Text("EmailError") == "Invalid Email"));
        Type("EmailInput", Erase("EmailInput") + "kid@example.com");
        Next("FinishNextButton");
        Assert.True(Until(() => Text("PanelTitle") == "Lift Off..."));
        Click("TermsToggle");
        Next("LetsGoButton");
        Assert.True(Until(() => PrefsManager.Instance.isLoggedIn && GameObject.Find("AccountManager(Clone)") == null));

        Assert.Equal("kid", Text("UserName"));
        Assert.Equal("avatar1", UserStateManager.Instance.currentUser.avatarId);
        // Reads the account back through v2/login with secret1, so a success also shows that the
        // password set in Finalization reached the server.
        string stored = Send(HttpMethod.Get, "v2/login", null, "kid", "secret1").EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
        var user = JsonUtility.FromJson<User>(stored);
        Assert.True(user.loggedIn);
        Assert.Equal(("kid@example.com", "parent@example.com", "avatar1"), (user.userEmail, user.parentEmail, user.avatarId));
        // verifiedDate is filled because the mailed code was accepted.
        Assert.NotEmpty(user.verifiedDate);
    }

    [Fact]
    public void AFavouriteStaysSetAfterARestart()
    {
        // The game is another account's published one, so it appears in the arcade's newest list.
        Game game = ArcadeTests.Publish(ArcadeTests.Register("Builder"), "Hoth Run");
        string Heart() => ArcadeTests.Menu.addToFavoritesButton.GetComponentInChildren<TMP_Text>().text;
        ArcadeTests.GoToArcade();
        LogIn();
        ArcadeTests.Details("Hoth Run");
        Click("FavoriteButton");
        Assert.True(Until(() => Heart() == "Favorited!"));

        // A new run of the game over the same data folder: the signed-in user comes back from the prefs, the heart set.
        Player.Reset();
        // Clearing the static credentials makes the second run rely on what the prefs hold.
        ServerInterface.AuthKey = ServerInterface.AuthSecret = null;
        ArcadeTests.GoToArcade();
        ArcadeTests.Details("Hoth Run");
        // The restored user already has the like, without a new click.
        Assert.Contains(game._id, UserStateManager.Instance.currentUser.likes);
        Click("FavoriteButton");
        // A click on a game that is already liked turns the heart back to Favorite, so the click
        // toggles rather than adds.
        Assert.Equal("Favorite", Heart());
    }

    [Fact]
    public void ASignUpLeftAtTheCodeResumesThereAfterARestart()
    {
        BootHome();
        SignUpToTheCode();

        // A new run of the game over the same data folder: only the prefs are kept.
        Player.Reset();
        ServerInterface.AuthKey = ServerInterface.AuthSecret = null;
        BootHome();
        Click("UserBadge");
        // The badge opens straight on the code step, with no name or e-mail typed again.
        Assert.Equal("Secret Code", Text("PanelTitle"));
        // The code mailed before the restart is still accepted.
        Type("CodeInput", Server.MailedCode("parent@example.com"));
        Click("CodeNextButton");
        Assert.True(Until(() => Text("PanelTitle") == "Finalization"));
    }

    [Fact]
    public void AWrongCodeIsRefused()
    {
        BootHome();
        SignUpToTheCode();
        string code = Server.MailedCode("parent@example.com");
        // Picks a code that differs from the mailed one: 000000, or 000001 when 000000 is the
        // mailed code.
        Type("CodeInput", code == "000000" ? "000001" : "000000");
        Click("CodeNextButton");
        Assert.True(Until(() => Text("CodeError") == "Codes must match"));
        Assert.Equal("Secret Code", Text("PanelTitle"));
        // An empty verifiedDate shows that no verification was recorded.
        Assert.Empty(UserStateManager.Instance.currentUser.verifiedDate);
    }

    [Fact]
    public void LogInRenameInEditProfileAndLogOut()
    {
        BootHome();
        LogIn();
        Assert.Equal("kid", Text("UserName"));

        Click("UserBadge");
        Assert.Equal("kid", Text("CurrentName"));
        Type("NewNameInput", "kid2");
        Click("SaveButton");
        // Waits both for the badge name to change and for the edit popup to close.
        Assert.True(Until(() => Text("UserName") == "kid2" && GameObject.Find("EditProfile(Clone)") == null));
        // Logging in as kid2 with the old password confirms the rename reached the server.
        Assert.Equal("kid2", JsonUtility.FromJson<User>(Send(HttpMethod.Get, "v2/login", null, "kid2", "secret1").EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result).userName);

        Click("UserBadge");
        Click("LogoutButton");
        // 1.5 s gives the logout time to finish before the state is read.
        Player.Run(1.5f);
        Assert.False(PrefsManager.Instance.isLoggedIn);
        Assert.Null(UserStateManager.Instance.currentUser);
        Assert.Equal("", Text("UserName"));
    }

    [Fact]
    public void TheHomeLevelShowsTheServersNoticeOfANewerVersion()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        // A second server in a fresh temporary folder reports version 1.1, and GAME_SERVER_URL
        // points this boot at it.
        using (var newer = Servers.StandIn.Start(folder, 0, "1.1"))
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", newer.Url);
            BootHome();
            // The notice counts as shown once its scale is one.
            Assert.True(Until(() => GameObject.Find("VersionNotice").transform.localScale == Vector3.one));
            Assert.Equal("Version 1.1 is out: please update.", Text("Message"));
        }
        // The folder is deleted only after the using block has disposed its server.
        Directory.Delete(folder, true);
    }

    [Fact]
    public void ALegalLinkOpensItsAddress()
    {
        Boot();
        string opened = null;
        // Keeps the text after the 9-character "OpenURL: " prefix of the last such message, so
        // "OpenURL: abc" gives "abc"; other messages leave opened unchanged.
        Application.LogCallback log = (message, stack, type) => opened = message.StartsWith("OpenURL: ") ? message.Substring(9) : opened;
        Application.logMessageReceived += log;
        try
        {
            Click("UserBadge");
            Click("TermsLink");
        }
        finally { Application.logMessageReceived -= log; }
        Assert.Equal("https://example.com/terms", opened);
    }

    [Fact]
    public void EditProfileMasksABadWordAsItIsTyped()
    {
        BootHome();
        LogIn();
        Click("UserBadge");
        Type("NewNameInput", "Damn kid");
        // The bad word becomes one star per letter, four for Damn, and " kid" is kept.
        Assert.Equal("**** kid", GameObject.Find("NewNameInput").GetComponent<TMP_InputField>().text);
    }
}
