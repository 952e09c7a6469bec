/*
 * The final sign-up step: it marks the current user as logged in and saves that user to the
 * server. A listener on the terms toggle shows or hides an overlay over the next button and
 * switches the button image's raycast target, so the button is blocked while the toggle is off. If
 * the PUT succeeds, the user is copied into PrefsManager and the badge is refreshed. Whether or
 * not it succeeds, the panel's controller is dismissed and the back button is hidden.
 */
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class LetsGoPanel : UIAccountPanel
{
	public Toggle termsAndConditions;

	private bool canProceed;

	public Image buttonOverlay;

	public Image nextButtonImage;


	private void Start()
	{
		// These subscriptions are made here and removed in OnDestroy in matching pairs.
		this.nextButton.OnClick += this.HandleNextButtonPressed;
		this.termsAndConditions.onValueChanged.AddListener(this.DetermineIfReadyToProceed);
		this.step = "Step 5...";
		this.panelTitle = "Lift Off...";
	}

	private void OnDestroy()
	{
		this.nextButton.OnClick -= this.HandleNextButtonPressed;
		this.termsAndConditions.onValueChanged.RemoveListener(this.DetermineIfReadyToProceed);
	}

	private void HandleNextButtonPressed()
	{
		// Both of these fields are set before the PUT so that the server copy carries them.
		UserStateManager.Instance.currentUser.loggedIn = true;
		UserStateManager.Instance.currentUser.verifyCode = null;
		UserStateManager.Instance.currentUser.PutToServer(delegate(bool didPUT, string output)
		{
			if (didPUT)
			{
				PrefsManager.Instance.currentUser = UserStateManager.Instance.currentUser;
				PrefsManager.Instance.hasSeenLetsGoPanel = false;
				PrefsManager.Instance.isLoggedIn = true;
				UserBadge.Instance.DisplayUserAvatar();
				UserBadge.Instance.DisplayCurrentUserName();
				Debug.Log("Saved" + output);
				this.controller.Dismiss();
				BackButton.Instance.uiMovable.Hide_Animated(null);
			}
			else
			{
				// A failed save is only logged, and the popup still closes just as it does on
				// success.
				Debug.LogError("Did not PUT. Output: " + output);
				this.controller.Dismiss();
				BackButton.Instance.uiMovable.Hide_Animated(null);
			}
		});
	}

	private void DetermineIfReadyToProceed(bool isOn)
	{
		// This reads the toggle itself rather than the isOn argument, and the two hold the same
		// value here.
		if (this.termsAndConditions.isOn)
		{
			this.buttonOverlay.transform.localScale = Vector3.zero;
			this.nextButtonImage.raycastTarget = true;
		}
		else
		{
			this.buttonOverlay.transform.localScale = Vector3.one;
			this.nextButtonImage.raycastTarget = false;
		}
	}
}
