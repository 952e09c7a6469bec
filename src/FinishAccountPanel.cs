/*
 * Final account step: debounced checks validate the email format, ask the server whether the
 * address is taken, and compare the two password fields. Three flags hold those results, and
 * CheckIfCanProgress shows Next only when the passwords match and the email is valid and not
 * taken. Pressing Next stores email and password on the current user and sends it to the server;
 * on success it saves credentials and prefs, then advances.
 */
using UnityEngine;
using System.Collections;
using System;
using TMPro;
using DG.Tweening;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class FinishAccountPanel : UIAccountPanel {
	public TMP_InputField userEmailInputField, passwordInputField, verifyPasswordInputField;
	public TextMeshProUGUI errorTextContainerEmail, errorTextContainerPassword;
	public Image buttonOverlay, nextButtonImage;
	public HelpButton helpButton;

	bool _emailIsValid;
	bool _passwordsMatch;
	/// <summary>
	/// Set by the server lookup, and forced true while an edited address waits for its check.
	/// </summary>
	bool _emailExists;
	float _inputTimer = 1f;

	void Awake () {
		base.Awake();
		userEmailInputField.onValueChanged.AddListener(delegate(string val) {
			StopCoroutine("CheckInputTimer");
			StartCoroutine("CheckInputTimer");
		});
		// Both password fields restart the same coroutine, so editing either one restarts the
		// single wait.
		passwordInputField.onValueChanged.AddListener(delegate(string val) {
			StopCoroutine("CheckInputTimerForPassword");
			StartCoroutine("CheckInputTimerForPassword");
		});
		verifyPasswordInputField.onValueChanged.AddListener(delegate(string val) {
			StopCoroutine("CheckInputTimerForPassword");
			StartCoroutine("CheckInputTimerForPassword");
		});
	}
	
	void Start () {
		nextButton.OnClick += HandleNextButtonPressed;
		helpButton.OnClick += HandleHelpButtonPressed;
		step = "Step 4...";
		panelTitle = "Finalization";
	}
	
	void OnDestroy() {
		base.OnDestroy();
		nextButton.OnClick -= HandleNextButtonPressed;
		helpButton.OnClick -= HandleHelpButtonPressed;
	}

	public void CheckIfCanProgress() {
		if(_passwordsMatch == true && _emailIsValid == true && _emailExists == false) {
			ShowNextButton();
		} else {
			HideNextButton();	
		}
	}

	public void CheckPasswordMatch() {
		// An empty password never counts as a match, even when both fields are empty.
		if(passwordInputField.text == verifyPasswordInputField.text && passwordInputField.text != String.Empty) {
			// Shows Next at once, then CheckIfCanProgress hides it again unless the email flags
			// also allow progress.
			buttonOverlay.transform.localScale = Vector3.zero;
			nextButtonImage.raycastTarget = true;
			errorTextContainerPassword.text = string.Empty;
			_passwordsMatch = true;
			CheckIfCanProgress();
		} else {
			buttonOverlay.transform.localScale = Vector3.one;
			nextButtonImage.raycastTarget = false;
			// The mismatch message waits until the second field has text, so typing only the first
			// password shows no error.
			if(verifyPasswordInputField.text != String.Empty) {
				errorTextContainerPassword.text = "Passwords must match";
			}
			_passwordsMatch = false;
			HideNextButton();
		}
	}

	void CheckServerIfEmailExists() {
		string textToCheck = userEmailInputField.text.ToLower();
		string escapedText = WWW.EscapeURL(textToCheck.Replace("\\", "\\\\").Replace("\"", "\\\""));
		ServerInterface.GetUrl("v2/users?conditions={\"userEmail\":\"" + escapedText + "\"}", false, (isGood, output) => {
			// A reply for text edited since is left to the check of the new text.
			if(textToCheck != userEmailInputField.text.ToLower()) return;
			if(isGood) {
				GarvaRio.UserCollection userCollection = new GarvaRio.UserCollection();
				userCollection.FromJson("{\"users\":" + output + "}");
				
				// A taken address leaves Next hidden as the timer left it, since
				// CheckIfCanProgress is not called on this branch.
				if(userCollection.users.Length > 0) {
					errorTextContainerEmail.text = "Email Already Exists";
					_emailExists = true;
				} else {
					errorTextContainerEmail.text = String.Empty;
					_emailExists = false;
					CheckIfCanProgress();
				}
			} else {
				Debug.LogError("Output was bad");
				HideNextButton();
			}
		});
	}
	
	public void HandleNextButtonPressed () {
		UserStateManager.Instance.currentUser.userPass = passwordInputField.text;
		UserStateManager.Instance.currentUser.userEmail = userEmailInputField.text;
		UserStateManager.Instance.currentUser.verifyCode = null;
		UserStateManager.Instance.currentUser.PutToServer((didPUT, output) => {
			if(didPUT == true) {
				// After a successful PUT the username and password become the auth key and secret
				// for later server requests, and the user is saved in prefs.
				ServerInterface.AuthSecret = UserStateManager.Instance.currentUser.userPass;
				ServerInterface.AuthKey = UserStateManager.Instance.currentUser.userName;
				GarvaRio.PrefsManager.Instance.currentUser = UserStateManager.Instance.currentUser;
				GarvaRio.PrefsManager.Instance.hasSeenLetsGoPanel = true;
				
				// The panel advances only when the PUT succeeds; a failure is just logged and the
				// panel stays.
				base.HandleNextButtonPressed();
			} else {
				Debug.LogError("Did not PUT. Output: " + output);
			}
		});
	}

	void HandleHelpButtonPressed ()
	{
		if(helpButton.isOpen == false) {
			helpButton.OpenBubble();
		} else {
			helpButton.CloseBubble();
		}
	}
	
	public void CheckEmail (TMP_InputField email) { 
		bool isValid = Regex.IsMatch(email.text,@"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase); 
		if(isValid == false) {
			_emailIsValid = false;
			errorTextContainerEmail.text = "Invalid Email";
		} else {
			_emailIsValid = true;
			errorTextContainerEmail.text = String.Empty;
			CheckServerIfEmailExists();
		}
	}
	
	void ShowNextButton() {
		buttonOverlay.transform.localScale = Vector3.zero;
		nextButtonImage.raycastTarget = true;
	}
	
	void HideNextButton() {
		buttonOverlay.transform.localScale = Vector3.one;
		nextButtonImage.raycastTarget = false;
	}

	IEnumerator CheckInputTimer() {
		errorTextContainerEmail.text = String.Empty;
		// Until the lookup of the new address says it is free, it counts as taken, so a password
		// check meanwhile cannot show Next.
		_emailExists = true;
		HideNextButton();
		yield return new WaitForSeconds(_inputTimer);
		CheckEmail(userEmailInputField);
	}

	IEnumerator CheckInputTimerForPassword() {
		errorTextContainerPassword.text = String.Empty;
		HideNextButton();
		yield return new WaitForSeconds(_inputTimer);
		CheckPasswordMatch();
	}
}
