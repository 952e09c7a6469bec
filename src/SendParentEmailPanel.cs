/*
 * Asks for a parent's email, checks it once typing pauses, and then registers the user with it.
 * Each change to the field restarts a coroutine that clears the error, disables the next button,
 * waits _inputTimer seconds and then runs the format check. That check re-enables the button only
 * when the address matches. Pressing next stores a temporary password and the email in
 * PrefsManager, registers with them and the stored temporary username, and shows the loading
 * indicator.
 */
using GarvaRio;
using System.Collections;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class SendParentEmailPanel : UIAccountPanel
{
	public TMP_InputField parentEmailInputField;

	public TextMeshProUGUI errorTextContainer;

	public HelpButton helpButton;

	public Image buttonOverlay;

	public Image nextButtonImage;

	/// <summary>
	/// This is the pause in seconds after the last keystroke before the email is checked.
	/// </summary>
	private float _inputTimer = 1f;

	private void Awake()
	{
		base.Awake();
		this.parentEmailInputField.onValueChanged.AddListener(delegate(string val)
		{
			// Stopping by name only affects coroutines that were started by name, which is why
			// both calls use the string form. Restarting on every change means the check runs only
			// after the typing pauses.
			base.StopCoroutine("CheckInputTimer");
			base.StartCoroutine("CheckInputTimer");
		});
	}

	private void Start()
	{
		this.helpButton.OnClick += this.HandleHelpButtonPressed;
		this.nextButton.OnClick += this.HandleNextButtonPressed;
		this.step = "Step 2...";
		this.panelTitle = "Parent Permission";
	}

	private void OnDestroy()
	{
		base.OnDestroy();
		this.helpButton.OnClick -= this.HandleHelpButtonPressed;
		this.nextButton.OnClick -= this.HandleNextButtonPressed;
	}

	/// <summary>
	/// The help button works as a toggle, opening the bubble when it is closed and closing it when
	/// it is open.
	/// </summary>
	private void HandleHelpButtonPressed()
	{
		if (!this.helpButton.isOpen)
		{
			this.helpButton.OpenBubble();
		}
		else
		{
			this.helpButton.CloseBubble();
		}
	}

	public virtual void HandleNextButtonPressed()
	{
		// A password of its own for each sign-up, until Finalization sets the one the user chooses.
		PrefsManager.Instance.tempPassword = System.Guid.NewGuid().ToString("N");
		PrefsManager.Instance.tempEmail = this.parentEmailInputField.text;
		// The username comes from whatever is already stored in PrefsManager.tempUsername.
		UIPopupAccountManager.Instance.RegisterUser(PrefsManager.Instance.tempEmail, PrefsManager.Instance.tempUsername, PrefsManager.Instance.tempPassword);
		PopupMaster.Instance.ShowLoadingIndicator();
	}

	public void CheckEmailFormat(TMP_InputField email)
	{
		bool isValid = Regex.IsMatch(email.text, "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z", RegexOptions.IgnoreCase);
		if (!isValid)
		{
			this.HideNextButton();
			// An empty field disables the button but shows no message.
			if (email.text != string.Empty)
			{
				this.errorTextContainer.text = "Invalid";
			}
		}
		else
		{
			this.ShowNextButton();
			this.errorTextContainer.text = string.Empty;
		}
	}

	private void ShowNextButton()
	{
		this.buttonOverlay.transform.localScale = Vector3.zero;
		this.nextButtonImage.raycastTarget = true;
	}

	private void HideNextButton()
	{
		this.buttonOverlay.transform.localScale = Vector3.one;
		this.nextButtonImage.raycastTarget = false;
	}

	private IEnumerator CheckInputTimer()
	{
		this.errorTextContainer.text = string.Empty;
		this.HideNextButton();
		yield return new WaitForSeconds(this._inputTimer);
		this.CheckEmailFormat(this.parentEmailInputField);
		yield break;
	}
}
