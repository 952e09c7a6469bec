// The accounts' parts: the account popup (log in, and the sign-up's five steps with the back button and the legal links), the
// edit-profile popup (its typed text filtered for bad words), the user badge in the overlay's header and the home level's
// version notice. Only what the scripts read is built.
using System.Collections.Generic;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Prefabs
{
    /// <summary>
    /// Badge looks the popups up by these same paths, so a change here applies to both registration
    /// and lookup.
    /// </summary>
    public const string AccountManagerPath = "UI/AccountManager", EditProfilePath = "UI/EditProfile";

    static void RegisterAccount()
    {
        Player.RegisterPrefab(AccountManagerPath, AccountManager);
        Player.RegisterPrefab(EditProfilePath, EditProfile);
    }

    // The badge in the header: the signed-in user's avatar and name; a click opens the account or edit-profile popup.
    static void Badge(Transform header)
    {
        GameObject go = Scenes.Image("UserBadge", header, 1f);
        var badge = go.AddComponent<UserBadge>();
        badge.accountButton = go.AddComponent<UIButton>();
        badge.avatar = Scenes.UI("Avatar", go.transform, typeof(RawImage), typeof(UIBoard)).GetComponent<UIBoard>();
        // The label starts empty; UserBadge.Start fills in the name and the avatar from the
        // current user.
        badge.userName = Label("UserName", go.transform, "");
        // Both popups are held, and UserBadge picks one at each click by PrefsManager's
        // isLoggedIn.
        badge.accountManagerPrefab = Player.Prefab(AccountManagerPath);
        badge.editProfilePrefab = Player.Prefab(EditProfilePath);
    }

    // Hidden (zero scale) until the server's version check returns a notice.
    public static void VersionNotice()
    {
        GameObject notice = Scenes.UI("VersionNotice", null, typeof(Canvas), typeof(VersionChecker));
        // Zero scale hides the notice while its object stays active, so the VersionChecker on it
        // can still run.
        notice.transform.localScale = Vector3.zero;
        // This label is the text box the checker is given for the notice.
        notice.GetComponent<VersionChecker>().errorMessageBox = Label("Message", notice.transform, "");
    }

    // The panels in the popup's order (its index): log in, username and avatar, parent e-mail, code, e-mail and password, terms.
    static GameObject AccountManager()
    {
        GameObject root = Scenes.UI("AccountManager", null, typeof(UIPopupAccountManager));
        var account = root.GetComponent<UIPopupAccountManager>();
        (account.menuPanels, account.userObject) = (new List<UIMenuPanel>(), new User());
        (account.hideOnLogin, account.showOnLogin) = (new List<RectTransform>(), new List<RectTransform>());
        // These labels start empty for the popup's scripts to fill; only the title has text from
        // the start.
        account.step = Label("Step", root.transform, "");
        account.panelTitle = Label("PanelTitle", root.transform, "Login or register");
        account.errorTextContainer = Label("LoginError", root.transform, "");

        // The back button is built at zero scale, so it is hidden. Its bubble holds both the yes
        // button and the no button.
        var back = Movable("AccountBackButton", root.transform, new Vector2(-1000f, 0f), true, typeof(Image), typeof(BackButton)).GetComponent<BackButton>();
        back.transform.localScale = Vector3.zero;
        back.helpBubble = Bubble(back.transform, "Quit signing up?");
        back.yesButton = Button<UIButton>("QuitYesButton", back.helpBubble.transform);
        back.noButton = Button<UIButton>("QuitNoButton", back.helpBubble.transform);

        // Only this first panel passes false; every later sign-up panel passes true, as does no
        // other panel here except EditProfile's single one.
        var login = Panel("LoginPanel", root.transform, account, false, typeof(LoginPanel)).GetComponent<LoginPanel>();
        // The popup and the login panel get the same field objects, so both read one username and
        // one password.
        account.usernameTextField = login.userNameEmailInputField = Field("UsernameInput", login.transform);
        account.passwordTextField = login.passwordInputField = Field("PasswordInput", login.transform, true);
        (account.loginButton, login.buttonOverlay) = Gated("LoginButton", login.transform, true);
        login.loginButton = account.loginButton;
        login.LoginButtonImage = account.loginButton.GetComponent<Image>();
        login.nextButton = Button<UIButton>("RegisterButton", login.transform);
        // The popup keeps the legal links' container, which sits inside the login panel.
        account.externalLinks = Scenes.UI("ExternalLinks", login.transform);
        Link("TermsLink", account.externalLinks.transform, "https://example.com/terms");
        Link("PrivacyLink", account.externalLinks.transform, "https://example.com/privacy");

        var name = Panel("CreateUsernamePanel", root.transform, account, true, typeof(CreateUsernamePanel)).GetComponent<CreateUsernamePanel>();
        name.userNameInputField = Field("NewUsernameInput", name.transform);
        name.errorTextContainer = Label("UsernameError", name.transform, "");
        name.helpButton = Help("UsernameHelp", name.transform);
        (name.nextButton, name.buttonOverlay) = Gated("UsernameNextButton", name.transform, true);
        name.nextButtonImage = name.nextButton.GetComponent<Image>();
        GameObject avatars = Scenes.UI("Avatars", name.transform, typeof(CarouselScroller), typeof(AvatarController));
        var carousel = avatars.GetComponent<CarouselScroller>();
        (carousel.scrollPanel, carousel.centerToCompare, carousel.bttn) = ((RectTransform)avatars.transform, (RectTransform)avatars.transform, new List<CarouselScrollItem>());
        // There are exactly three avatar choices, each a button with an outline and a UIBoard for
        // its picture.
        avatars.GetComponent<AvatarController>().avatarButtons = new[] { Avatar("Avatar0", avatars.transform), Avatar("Avatar1", avatars.transform), Avatar("Avatar2", avatars.transform) };

        var parent = Panel("ParentEmailPanel", root.transform, account, true, typeof(SendParentEmailPanel)).GetComponent<SendParentEmailPanel>();
        parent.parentEmailInputField = Field("ParentEmailInput", parent.transform);
        parent.errorTextContainer = Label("ParentEmailError", parent.transform, "");
        parent.helpButton = Help("ParentEmailHelp", parent.transform);
        (parent.nextButton, parent.buttonOverlay) = Gated("ParentEmailNextButton", parent.transform, true);
        parent.nextButtonImage = parent.nextButton.GetComponent<Image>();

        var code = Panel("UnlockCodePanel", root.transform, account, true, typeof(UnlockCodePanel)).GetComponent<UnlockCodePanel>();
        code.codeInputField = Field("CodeInput", code.transform);
        code.errorTextContainer = Label("CodeError", code.transform, "");
        code.parentEmail = Label("ParentEmail", code.transform, "");
        (code.nextButton, code.buttonOverlay) = Gated("CodeNextButton", code.transform, false);
        code.nextButtonImage = code.nextButton.GetComponent<Image>();

        var finish = Panel("FinishAccountPanel", root.transform, account, true, typeof(FinishAccountPanel)).GetComponent<FinishAccountPanel>();
        finish.userEmailInputField = Field("EmailInput", finish.transform);
        finish.passwordInputField = Field("NewPasswordInput", finish.transform, true);
        finish.verifyPasswordInputField = Field("VerifyPasswordInput", finish.transform, true);
        finish.errorTextContainerEmail = Label("EmailError", finish.transform, "");
        finish.errorTextContainerPassword = Label("PasswordError", finish.transform, "");
        finish.helpButton = Help("FinishHelp", finish.transform);
        (finish.nextButton, finish.buttonOverlay) = Gated("FinishNextButton", finish.transform, true);
        finish.nextButtonImage = finish.nextButton.GetComponent<Image>();

        var letsGo = Panel("LetsGoPanel", root.transform, account, true, typeof(LetsGoPanel)).GetComponent<LetsGoPanel>();
        // The terms Toggle is added to a plain image; no label or check graphic is set for it.
        letsGo.termsAndConditions = Scenes.Image("TermsToggle", letsGo.transform, 1f).AddComponent<Toggle>();
        (letsGo.nextButton, letsGo.buttonOverlay) = Gated("LetsGoButton", letsGo.transform, true);
        letsGo.nextButtonImage = letsGo.nextButton.GetComponent<Image>();
        return root;
    }

    // Rename (the name typed is filtered for bad words as it is typed) and log out.
    static GameObject EditProfile()
    {
        GameObject root = Scenes.UI("EditProfile", null, typeof(UIPopupEditProfile), typeof(Profanity));
        var edit = root.GetComponent<UIPopupEditProfile>();
        edit.menuPanels = new List<UIMenuPanel>();
        // EditProfile has a single panel, and it is passed false, as the login panel is.
        GameObject panel = Panel("EditProfilePanel", root.transform, edit, false);
        edit.usernamePlaceHolderText = Label("CurrentName", panel.transform, "");
        edit.usernameText = Field("NewNameInput", panel.transform);
        edit.saveButton = Button<UIButton>("SaveButton", panel.transform);
        // Each button gets a child label, and both labels are named "Label".
        edit.saveButtonText = Label("Label", edit.saveButton.transform, "Save");
        edit.logoutButton = Button<UIButton>("LogoutButton", panel.transform);
        edit.logoutButtonText = Label("Label", edit.logoutButton.transform, "Log Out");
        return root;
    }

    static TMP_InputField Field(string name, Transform parent, bool password = false)
    {
        var field = Scenes.UI(name, parent, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        // Password fields mask their text; any other field keeps the input field's default content
        // type.
        if (password) field.contentType = TMP_InputField.ContentType.Password;
        return field;
    }

    // A button with the overlay above it that covers it while it is off; an off button's image takes no touches.
    static (UIButton, Image) Gated(string name, Transform parent, bool off)
    {
        var button = Button<UIButton>(name, parent);
        // raycastTarget is the inverse of off, so an off button's image receives no pointer events
        // of its own.
        button.GetComponent<Image>().raycastTarget = !off;
        // The overlay is a sibling created after the button, so Unity UI draws it on top of the
        // button.
        GameObject overlay = Scenes.Image(name + "Overlay", parent, 0.5f);
        // Only the scale shows or hides the overlay: one when off, zero when on. The caller gets
        // its Image to change later.
        overlay.transform.localScale = off ? Vector3.one : Vector3.zero;
        return (button, overlay.GetComponent<Image>());
    }

    static HelpButton Help(string name, Transform parent)
    {
        var help = Button<HelpButton>(name, parent);
        // Every help button built here shows this same text.
        help.helpBubble = Bubble(help.transform, "Ask a parent to help.");
        return help;
    }

    // A help bubble, closed (zero width) until its button opens it.
    static GameObject Bubble(Transform parent, string text)
    {
        GameObject bubble = Scenes.Image("Bubble", parent, 1f);
        bubble.transform.localScale = new Vector3(0f, 1f, 1f);
        Label("Text", bubble.transform, text);
        return bubble;
    }

    static AvatarButton Avatar(string name, Transform parent)
    {
        var avatar = Scenes.Image(name, parent, 1f).AddComponent<AvatarButton>();
        // The outline button sits on the avatar's own object, and its picture is a child UIBoard.
        avatar.uiButton = avatar.gameObject.AddComponent<UIButtonOutline>();
        avatar.uiBoard = Scenes.UI("Board", avatar.transform, typeof(RawImage), typeof(UIBoard)).GetComponent<UIBoard>();
        return avatar;
    }

    /// <summary>
    /// The link string is stored on the button; opening it is left to UIButtonLegalLink.
    /// </summary>
    static void Link(string name, Transform parent, string link) => Button<UIButtonLegalLink>(name, parent).link = link;
}
