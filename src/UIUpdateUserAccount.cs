/*
 * Runs a popup where the signed-in user can rename themselves, log out or toggle a help bubble.
 * Each edit to the username field restarts a one-second timer that clears the error text and
 * disables save. When the timer ends, the name is checked against the server and a profanity
 * filter before save is enabled again. Saving writes the name to the current user and PUTs it to
 * the server. Only a confirmed PUT updates prefs and the badge and closes the popup. With no
 * connectivity, Start hides the edit sections, shows an offline notice and disables save.
 */
using System;
using System.Collections;
using GarvaRio;
using UnityEngine;
using UnityEngine.UI;

public class UIUpdateUserAccount : UIPopupMenu
{
	public TMPro.TextMeshProUGUI errorTextContainer;
	
	public TMPro.TMP_InputField userNameInputField;

	public UnityEngine.UI.Image saveButtonOverlay;
	
	public UnityEngine.UI.Image saveButtonImage;

	public UIButton logoutButton;
	
	public UIButton saveButton;

	public HelpButton helpButton;

	public TMPro.TextMeshProUGUI usernamePlaceholder;

	public GameObject usernameSection;

	public GameObject avatarSection;

	public GameObject noInternetSection;

	/// <summary>
	/// Delay in seconds between the last keystroke and the username check.
	/// </summary>
	private float _inputTimer = 1f;

	private void Awake()
	{
		// Stopping by name before starting leaves only the latest keystroke's timer running, so
		// typing "abc" quickly gives one check after the final c.
		userNameInputField.onValueChanged.AddListener((string val) => {
			StopCoroutine("CheckInputTimer");
			StartCoroutine("CheckInputTimer");
		});
	}

    void Start()
    {
        base.Start();
        logoutButton.OnClick += handleLogoutButtonPressed;
        saveButton.OnClick += handleSaveButtonPressed;
        helpButton.OnClick += handleHelpButtonPressed;
        usernamePlaceholder.text = UserStateManager.Instance.currentUser.userName;

		// Sections are hidden by zero scale, and save is disabled because a PUT needs the server.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			usernameSection.transform.localScale = Vector3.zero;
			avatarSection.transform.localScale = Vector3.zero;
			noInternetSection.transform.localScale = Vector3.one;
			HideSaveButton();
		}
    }

    void OnDestroy()
    {
        logoutButton.OnClick -= handleLogoutButtonPressed;
        saveButton.OnClick -= handleSaveButtonPressed;
        helpButton.OnClick -= handleHelpButtonPressed;
    }

    void handleLogoutButtonPressed()
    {
        UserStateManager.Instance.Logout();
        Dismiss();
    }

    void handleSaveButtonPressed()
    {
        // An empty field keeps the existing name, so saving without an edit still PUTs the rest of
        // the user.
        if(!string.IsNullOrEmpty(userNameInputField.text))
        {
            UserStateManager.Instance.currentUser.userName = userNameInputField.text;
        }
        
        UserStateManager.Instance.currentUser.verifyCode = null;
		
		UserStateManager.Instance.currentUser.PutToServer((bool didPUT, string output) => {
			if(didPUT)
			{
				// A failed PUT leaves the popup open, with the new name already set on the
				// in-memory user.
				PrefsManager.Instance.currentUser = UserStateManager.Instance.currentUser;
				UserBadge.Instance.DisplayUserAvatar();
				UserBadge.Instance.DisplayCurrentUserName();
                Debug.Log("Saved" + output);
                Dismiss();
			}
			else
			{
				Debug.LogError("Did not PUT. Output: " + output);
			}
		});
    }

    void handleHelpButtonPressed()
    {
        if(!helpButton.isOpen)
        {
            helpButton.OpenBubble();
        }
        else
        {
            helpButton.CloseBubble();
        }
    }

    void CheckServerIfUserNameExists()
    {
        string textToCheck = userNameInputField.text;
        // An unchanged or empty name needs no server check, so save is enabled at once.
        if(userNameInputField.text == UserStateManager.Instance.currentUser.userName || userNameInputField.text == string.Empty)
        {
            ShowSaveButton();
            return;
        }
		// The callback captures this flag, and any path that never sets it to true leaves save
		// hidden.
		bool canSave = false;

		// Escapes the name for a JSON string literal, so a"b becomes a\"b inside
		// {"userName":"a\"b"}.
		string escapedText = textToCheck.Replace("\\", "\\\\").Replace("\"", "\\\"");

		ServerInterface.GetUrl(String.Format(@"v2/users?conditions={{""userName"":""{0}""}}", escapedText), false, (bool isGood, string output) => {
			if(isGood)
			{
				UserCollection users = new UserCollection();
                // The response is a bare array, so it is wrapped as the users field for
                // UserCollection to parse.
                users.FromJson("{\"users\":" + output + "}");
				if(users.users.Length > 0)
				{
					errorTextContainer.text = "Username Already Exists";
                    canSave = false;
				}
				else if (userNameInputField.text != string.Empty)
				{
					errorTextContainer.text = string.Empty;
					canSave = true;
				}
			}
			else
			{
				Debug.LogError("Output was bad");
                canSave = false;
			}
            // Runs whatever the request returned and overrides a successful result.
            if(Profanity.NaughtyString(textToCheck))
            {
                errorTextContainer.text = "Profanity not allowed";
                canSave = false;
            }

            if(!canSave)
            {
                HideSaveButton();
            }
            else
            {
                ShowSaveButton();
            }
		});
    }

	IEnumerator CheckInputTimer()
	{
		errorTextContainer.text = string.Empty;
		// Save stays disabled for the wait and until the server callback decides.
		HideSaveButton();
		yield return new WaitForSeconds(_inputTimer);
		CheckServerIfUserNameExists();
	}

	void ShowSaveButton()
	{
		// Shrinking the overlay and letting the image take raycasts makes save clickable, and
		// HideSaveButton reverses both.
		saveButtonOverlay.transform.localScale = Vector3.zero;
		saveButtonImage.raycastTarget = true;
	}

	void HideSaveButton()
	{
		saveButtonOverlay.transform.localScale = Vector3.one;
		saveButtonImage.raycastTarget = false;
	}

}
