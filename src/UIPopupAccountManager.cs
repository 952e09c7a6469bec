/*
 * Runs a multi-step account popup: logging in an existing user, registering a new one, and moving
 * between the account panels in the base class's menuPanels, tracked by currentIndex. Start shows
 * or hides the login-dependent elements by scale, subscribes to the shared back button and the
 * login button, and may jump straight to a later registration step. Login and Register both go
 * through userObject. A successful Login loads the server output into UserStateManager, sets the
 * server auth key and refreshes the user badge, then closes or advances the popup according to
 * currentIndex. OnDestroy removes the handlers Start added.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using GarvaRio;
using System;

public class UIPopupAccountManager : UIPopupMenu
{
    /// <summary>
    /// Assigned in Awake only while still unassigned, so the first instance to wake keeps it.
    /// </summary>
    public static UIPopupAccountManager Instance;

    public UIButton loginButton;
    public TextMeshProUGUI errorTextContainer;

    public TMP_InputField usernameTextField;
    public TMP_InputField passwordTextField;

    public User userObject;

    /// <summary>
    /// Both lists are toggled by setting localScale to zero or one, not by deactivating the
    /// objects.
    /// </summary>
    public List<RectTransform> hideOnLogin;
    public List<RectTransform> showOnLogin;
    /// <summary>
    /// Reparented onto whichever panel is current by AttachExternalLinks.
    /// </summary>
    public GameObject externalLinks;
    [HideInInspector]
    public RectTransform externalLinksRect;
    // Tracking step 
    public TextMeshProUGUI step;
    public TextMeshProUGUI panelTitle;
    /// <summary>
    /// These panel references are filled from child components in Awake rather than assigned in the
    /// inspector.
    /// </summary>
    [HideInInspector]
    public CreateUsernamePanel createUsernamePanel;
    [HideInInspector]
    public SendParentEmailPanel parentEmailPanel;
    [HideInInspector]
    public UnlockCodePanel unlockPanel;
    [HideInInspector]
    public FinishAccountPanel finishPanel;
    [HideInInspector]
    public LetsGoPanel letsGoPanel;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        // Filled in Awake so that Start, HandleResumeRegistering and the back and yes handlers can
        // rely on them; GetComponentInChildren returns the first match found on this object or its
        // children.
        externalLinksRect = externalLinks.GetComponent<RectTransform>();
        createUsernamePanel = GetComponentInChildren<CreateUsernamePanel>();
        parentEmailPanel = GetComponentInChildren<SendParentEmailPanel>();
        unlockPanel = GetComponentInChildren<UnlockCodePanel>();
        finishPanel = GetComponentInChildren<FinishAccountPanel>();
        letsGoPanel = GetComponentInChildren<LetsGoPanel>();
    }
    protected override void Start()
    {
        base.Start();
        // If the user is already logged in update the Menu
        if (PrefsManager.Instance.isLoggedIn == true)
        {
            // Later Login and Register calls fill in and send this stored user object.
            userObject = PrefsManager.Instance.currentUser;
            foreach (RectTransform rect in hideOnLogin)
            {
                rect.localScale = Vector3.zero;
            }
            foreach (RectTransform rect in showOnLogin)
            {
                rect.localScale = Vector3.one;
            }
        }
        else
        {
            foreach (RectTransform rect in hideOnLogin)
            {
                rect.localScale = Vector3.one;
            }
            foreach (RectTransform rect in showOnLogin)
            {
                rect.localScale = Vector3.zero;
            }
        }
        // These events belong to the shared BackButton singleton, so OnDestroy has to remove the
        // same handlers; otherwise the singleton would keep invoking them on a destroyed popup.
        BackButton.Instance.OnClick += HandleBackButtonPressed;
        BackButton.Instance.noButton.OnClick += HandleNoButtonPressed;
        BackButton.Instance.yesButton.OnClick += HandleYesButtonPressed;
        loginButton.OnClick += HandleLoginLogoutButtonPressed;
        // Runs last, so the panels and subscriptions are in place before it may jump to step 3, 4
        // or 5.
        HandleResumeRegistering();
    }
    void OnDestroy()
    {
        BackButton.Instance.OnClick -= HandleBackButtonPressed;
        BackButton.Instance.noButton.OnClick -= HandleNoButtonPressed;
        BackButton.Instance.yesButton.OnClick -= HandleYesButtonPressed;
        // Hides the shared back button so it does not stay on screen after this popup is gone.
        BackButton.Instance.uiMovable.Hide();
        loginButton.OnClick -= HandleLoginLogoutButtonPressed;
    }

    void HandleBackButtonPressed()
    {
        // From index 3 on, back does not navigate; it toggles the yes/no bubble, and yes logs out
        // and returns to the first panel. Below that, it steps back one panel.
        if (currentIndex > 2)
        {
            if (!BackButton.Instance.isOpen)
                BackButton.Instance.OpenBubble();
            else
                BackButton.Instance.CloseBubble();
        }
        else
        {
            // Split to not get confused.
            int newIndex = currentIndex - 1;
            // The previous panel is set up only after the current one finishes sliding out.
            // currentIndex changes inside the callback, so it still names the old panel during the
            // animation. Example: at index 2, panel 2 slides right, then panel 1 gets the links
            // and its title and slides in, and currentIndex becomes 1.
            menuPanels[currentIndex].Deactivate(Direction.Right).OnComplete(
                () =>
                {
                    AttachExternalLinks(menuPanels[newIndex].transform);
                    UpdateTitle(menuPanels[newIndex] as UIAccountPanel);
                    menuPanels[newIndex].Activate(Direction.Right);
                    this.currentIndex = newIndex;
                    // The first panel has nothing behind it, so the back button is animated away.
                    if (currentIndex == 0)
                        BackButton.Instance.uiMovable.Hide_Animated();
                }
                );


        }
    }

    void HandleNoButtonPressed()
    {
        BackButton.Instance.CloseBubble();
    }

    /// <summary>
    /// Logs out and clears the username and parent-email fields, so a fresh registration starts
    /// empty. It then slides from the current panel back to panel 0 and hides the back button.
    /// </summary>
    void HandleYesButtonPressed()
    {
        BackButton.Instance.CloseBubble();
        UserStateManager.Instance.Logout();

        createUsernamePanel.userNameInputField.text = string.Empty;
        parentEmailPanel.parentEmailInputField.text = string.Empty;
        menuPanels[currentIndex].Deactivate(Direction.Right).OnComplete(
            () =>
            {
                AttachExternalLinks(menuPanels[0].transform);
                UpdateTitle(menuPanels[0] as UIAccountPanel);
                menuPanels[0].Activate(Direction.Right);
                this.currentIndex = 0;
                BackButton.Instance.uiMovable.Hide_Animated();
            }
        );
    }

    /// <summary>
    /// An empty string clears the label, which each login attempt does first.
    /// </summary>
    void handleError(string errorText)
    {
        errorTextContainer.text = errorText;
    }

    void HandleLoginLogoutButtonPressed()
    {
        handleError(string.Empty);
        // When offline the attempt stops here, and a timed message is shown instead.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowNoInternetMessage();
        }
        else
        {
            // Turning off the button's raycast target blocks repeat taps while a request is
            // pending. The empty-field exit and both Login outcomes turn it back on.
            loginButton.GetComponent<Image>().raycastTarget = false;
            PopupMaster.Instance.ShowLoadingIndicator();

            // This check runs after the loading indicator is shown, so it must undo both the
            // indicator and the raycast block before returning.
            if (usernameTextField.text == string.Empty || passwordTextField.text == string.Empty)
            {
                loginButton.GetComponent<Image>().raycastTarget = true;
                PopupMaster.Instance.HideLoadingIndicator();
                handleError("Values must not be empty");
                return;
            }

            userObject.userName = usernameTextField.text;
            userObject.userPass = passwordTextField.text;
            // Login hides the loading indicator itself. This callback only re-enables the button
            // and either records the logged-in flag or shows the error.
            Login((isGood) =>
            {
                if (isGood)
                {
                    loginButton.GetComponent<Image>().raycastTarget = true;
                    PrefsManager.Instance.isLoggedIn = true;
                }
                else
                {
                    loginButton.GetComponent<Image>().raycastTarget = true;

                    handleError("Invalid Login Credentials");
                }
            });
        }
    }
    /// <summary>
    /// Marks the account as completed, of age and active before sending it through Register.
    /// </summary>
    public void RegisterUser(string email, string username, string password)
    {
        userObject.userEmail = email;
        userObject.userName = username;
        userObject.userPass = password;

        userObject.completed = true;
        userObject.isOfAge = true;
        userObject.userStatus = "active";
        Register();
    }
    /// <summary>
    /// On success, the output is loaded into UserStateManager and parsed again so the server's
    /// email can be copied onto userObject. The password comes from PrefsManager.tempPassword.
    /// Login then runs without a callback, so HandleLoginSuccess alone decides what happens next.
    /// On failure, only the loading indicator is hidden.
    /// </summary>
    public void Register()
    {
        userObject.Register((isGood, output) =>
        {
            if (isGood)
            {
                UserStateManager.Instance.Load(output);
                User newUser = User.DeSerialize(output);
                userObject.userPass = PrefsManager.Instance.tempPassword;
                userObject.userEmail = newUser.userEmail;
                Login();
            }
            else
            {
                Debug.LogError("create failed");
                PopupMaster.Instance.HideLoadingIndicator();

            }
        });
    }

    /// <summary>
    /// The callback is optional and receives the result. On success, state is loaded first so that
    /// currentUser exists for the auth key and the badge, and HandleLoginSuccess runs last to move
    /// the popup on.
    /// </summary>
    public void Login(Action<bool> callback = null)
    {
        userObject.Login((isGood, output) =>
            {
                if (isGood)
                {
                    UserStateManager.Instance.Load(output);
                    userObject.loggedIn = true;
                    // The key is the user name from the state just loaded, not the text typed into
                    // the field.
                    ServerInterface.AuthKey = UserStateManager.Instance.currentUser.userName;
                    if (callback != null)
                        callback(isGood);
                    UserBadge.Instance.DisplayCurrentUserName();
                    UserBadge.Instance.DisplayUserAvatar();
                    PopupMaster.Instance.HideLoadingIndicator();
                    HandleLoginSuccess();
                }
                else
                {
                    PopupMaster.Instance.HideLoadingIndicator();
                    Debug.LogError("login failed");
                    if (callback != null)
                        callback(isGood);
                }
            });
    }


    /// <summary>
    /// Reparenting with SetParent keeps the world scale, which can change localScale, so scale is
    /// reset to one. The links are then pinned at a fixed offset from the new parent's anchors.
    /// </summary>
    public void AttachExternalLinks(Transform parent)
    {
        externalLinks.transform.SetParent(parent);
        externalLinks.transform.localScale = Vector3.one;
        externalLinksRect.anchoredPosition = new Vector2(0, -238);
    }

    /// <summary>
    /// Takes the step label and title stored on the panel. The string overload serves jumps that
    /// set literal titles.
    /// </summary>
    public void UpdateTitle(UIAccountPanel panel)
    {
        step.text = panel.step;
        panelTitle.text = panel.panelTitle;
    }

    public void UpdateTitle(string newStep, string newPanelTitle)
    {
        step.text = newStep;
        panelTitle.text = newPanelTitle;
    }
    public void ShowNoInternetMessage()
    {
        StartCoroutine(ShowNoInternetMessageCo());
    }

    /// <summary>
    /// Shows the offline message for three seconds and then clears the label. Each tap starts its
    /// own coroutine, and each one clears the label when its own wait ends.
    /// </summary>
    IEnumerator ShowNoInternetMessageCo()
    {
        errorTextContainer.text = "No Internet";
        yield return new WaitForSeconds(3);
        errorTextContainer.text = string.Empty;
    }

    /// <summary>
    /// At panel 0 (plain login), success closes the popup. At panel 2, it presses that panel's next
    /// button and fills the unlock panel with the loaded user's parent email. Other indexes change
    /// nothing.
    /// </summary>
    void HandleLoginSuccess()
    {
        if (currentIndex == 0)
        {
            Dismiss();
        }
        else if (currentIndex == 2)
        {
            UIAccountPanel iPanel = menuPanels[2] as UIAccountPanel;

            iPanel.HandleNextButtonPressed();

            unlockPanel.parentEmail.text = UserStateManager.Instance.currentUser.parentEmail;
        }
    }

    /// <summary>
    /// Applies when a stored user has a parent email and the device is online. Panel 0 slides out,
    /// the back button appears, and the first matching panel is chosen: lets-go (index 5) if
    /// already seen, finish (4) if a verified date exists, otherwise unlock (3). Every index
    /// reached here is 3 or more, so back opens the logout bubble.
    /// </summary>
    void HandleResumeRegistering()
    {
        if (UserStateManager.Instance.currentUser != null && !string.IsNullOrEmpty(UserStateManager.Instance.currentUser.parentEmail) && Application.internetReachability != NetworkReachability.NotReachable)
        {
            UIAccountPanel iPanel = menuPanels[0] as UIAccountPanel;
            iPanel.Deactivate(Direction.Left);
            BackButton.Instance.uiMovable.Show_Animated();
            // If they've seen the lets go panel and get here, we know they've finished registering.
            if (PrefsManager.Instance.hasSeenLetsGoPanel)
            {
                AttachExternalLinks(letsGoPanel.transform);

                letsGoPanel.Activate(Direction.Left);
                currentIndex = 5;
                UpdateTitle("Step 5...", "Lift Off...");
            }
            // if they have the verified date but has not seen the letsgo panel get them there.
            else if (!string.IsNullOrEmpty(UserStateManager.Instance.currentUser.verifiedDate))
            {
                AttachExternalLinks(finishPanel.transform);

                finishPanel.Activate(Direction.Left);
                currentIndex = 4;
                UpdateTitle("Step 4...", "Finalization");
            }
            // Finally put them back into the unlock panel to resume.
            else
            {
                AttachExternalLinks(unlockPanel.transform);
                unlockPanel.Activate(Direction.Left);
                currentIndex = 3;
                UpdateTitle("Step 3...", "Secret Code");
            }
        }
    }
}
