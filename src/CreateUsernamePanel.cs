/*
 * Account-creation step that checks a typed username after a one-second pause and keeps Next
 * blocked until the server reports the name free and it passes the profanity check. Pressing Next
 * picks the first avatar if none was chosen, advances, then stores the typed username in prefs.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using System;

public class CreateUsernamePanel : UIAccountPanel {
	public TextMeshProUGUI errorTextContainer;
	public TMP_InputField userNameInputField;
	public HelpButton helpButton;
	public Image buttonOverlay, nextButtonImage;
	[HideInInspector]
	public AvatarController avatarController;

	float _inputTimer = 1f;

	void Awake () {
		base.Awake();
		userNameInputField.onValueChanged.AddListener(delegate(string val) {
			// Restarting the coroutine on every edit debounces typing, so only a pause of
			// _inputTimer seconds reaches the server lookup.
			StopCoroutine("CheckInputTimer");
			StartCoroutine("CheckInputTimer");
		});
		avatarController = GetComponentInChildren<AvatarController>();
	}
	
	public override void Start () {
		base.Start();
		nextButton.OnClick += HandleNextButtonPressed;
		helpButton.OnClick += HandleHelpButtonPressed;
		step = "Step 1...";
		panelTitle = "Create Username & Avatar";
	}
	
	public override void OnDestroy() {
		base.OnDestroy();
		nextButton.OnClick -= HandleNextButtonPressed;
		helpButton.OnClick -= HandleHelpButtonPressed;
	}
	
	void HandleHelpButtonPressed ()
	{
		if(helpButton.isOpen == false) {
			helpButton.OpenBubble();
		} else {
			helpButton.CloseBubble();
		}
	}
	
	public override void HandleNextButtonPressed ()
	{
		// An avatar must be chosen before advancing, so the first button is used by default.
		if(String.IsNullOrEmpty(UIPopupAccountManager.Instance.userObject.avatarId)) {
			avatarController.avatarButtons[0].buttonClicked();
			avatarController.SelectAvatar(avatarController.avatarButtons[0]);
		}
		base.HandleNextButtonPressed();
		GarvaRio.PrefsManager.Instance.tempUsername = userNameInputField.text;
	}

	void CheckServerIfUserNameExists() {
		string textToCheck = userNameInputField.text;
		// Backslashes and quotes are escaped for the JSON condition before URL escaping, so a name
		// typed as a"b goes into the query as a\"b.
		string escapedText = WWW.EscapeURL(textToCheck.Replace("\\", "\\\\").Replace("\"", "\\\""));
		// Stays false unless the lookup succeeds, finds no user, and the field is not empty.
		bool canSave = false;
		ServerInterface.GetUrl("v2/users?conditions={\"userName\":\"" + escapedText + "\"}", false, (isGood, output) => {
			// A reply for text edited since is left to the check of the new text.
			if(textToCheck != userNameInputField.text) return;
			if(isGood) {
				GarvaRio.UserCollection userCollection = new GarvaRio.UserCollection();
				userCollection.FromJson("{\"users\":" + output + "}");
				
				if(userCollection.users.Length > 0) {
					errorTextContainer.text = "Username Already Exists";
					canSave = false;
				} else if(userNameInputField.text != String.Empty) {
					errorTextContainer.text = String.Empty;
					canSave = true;
				}
			} else {
				Debug.LogError("Output was bad");
				canSave = false;
			}
			
			// The profanity check runs after the lookup result and overrides it, so a free but
			// rejected name still hides Next.
			if(Profanity.NaughtyString(textToCheck)) {
				errorTextContainer.text = "Profanity not allowed";
				canSave = false;
			}
	
			if(canSave == false) {
				HideNextButton();
			} else {
				ShowNextButton();
			}
		});
	}

	IEnumerator CheckInputTimer() {
		errorTextContainer.text = String.Empty;
		HideNextButton();
		yield return new WaitForSeconds(_inputTimer);
		CheckServerIfUserNameExists();
	} 
	
	void ShowNextButton() {
		// Next is hidden by scaling this overlay: at zero scale the overlay vanishes and the image
		// receives clicks again.
		buttonOverlay.transform.localScale = Vector3.zero;
		nextButtonImage.raycastTarget = true;
	}
	
	void HideNextButton() {
		buttonOverlay.transform.localScale = Vector3.one;
		nextButtonImage.raycastTarget = false;
	}

}
