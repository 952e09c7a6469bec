/*
 * Verifies the entered secret code as the third account step. Pressing next with a non-empty code
 * PUTs the current user with that code and the stored temporary password. On success, the current
 * user is replaced by the server's returned user, keeping the local avatar, then saved to prefs
 * before the panel advances. Each press also disables the next button for two seconds, which
 * limits repeated submissions.
 */
using System.Collections;
using System.Collections.Generic;
using GarvaRio;
using UnityEngine;

public class UnlockCodePanel : UIAccountPanel 
{
	public TMPro.TMP_InputField codeInputField;

	public TMPro.TextMeshProUGUI errorTextContainer;

	public TMPro.TextMeshProUGUI parentEmail;

	public UnityEngine.UI.Image buttonOverlay;
	public UnityEngine.UI.Image nextButtonImage;

	bool canProceed;

	float _inputTimer = 2f;

	void Start()
	{
		nextButton.OnClick += CheckIfCodesMatch;
		step = "Step 3...";
		panelTitle = "Secret Code";
	}

	void CheckIfCodesMatch()
	{
		if(string.IsNullOrEmpty(codeInputField.text))
		{
			errorTextContainer.text = "Cannot be blank";
			return;
		}

		StopCoroutine("CheckInputTimer");
		StartCoroutine("CheckInputTimer");

		UserStateManager.Instance.currentUser.verifyCode = codeInputField.text;
        UserStateManager.Instance.currentUser.userPass = PrefsManager.Instance.tempPassword;
		UserStateManager.Instance.currentUser.PutToServer((bool didPUT, string output) => {
				if(didPUT)
				{
                    User outputUser = new User(output);
                    // The returned user is built from the response, but its avatar is copied from
                    // the previous in-memory user.
                    outputUser.avatarId = UserStateManager.Instance.currentUser.userAvatar._id;
                    outputUser.userAvatar = UserStateManager.Instance.currentUser.userAvatar;
                    UserStateManager.Instance.currentUser = outputUser;
                    PrefsManager.Instance.currentUser = UserStateManager.Instance.currentUser;
					HandleNextButtonPressed();
				}
				else
				{
					// Any failed PUT is reported to the user as a code mismatch.
					errorTextContainer.text = "Codes must match";
					Debug.LogError("Codes must match. Output: " + output);
				}
		});
	}

	IEnumerator CheckInputTimer()
	{
		errorTextContainer.text = string.Empty;
		HideNextButton();
		yield return new WaitForSeconds(_inputTimer);
		ShowNextButton();
	}

	void ShowNextButton()
	{
		nextButtonImage.raycastTarget = true;
	}

	void HideNextButton()
	{
		nextButtonImage.raycastTarget = false;
	}

}
