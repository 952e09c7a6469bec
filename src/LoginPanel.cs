/*
 * The login panel. It checks both input fields once a second and enables the login button only
 * while both hold text. Pressing next first checks for an internet connection. With no connection
 * it shows a popup and stays on this panel. Otherwise the base class slides to the next panel and
 * the back button is shown.
 */
using UnityEngine;
using UnityEngine.UI;


public class LoginPanel : UIAccountPanel
{
	public TMPro.TMP_InputField userNameEmailInputField;

	public TMPro.TMP_InputField passwordInputField;

	public UIButton loginButton;

	public Image buttonOverlay;

	public Image LoginButtonImage;

	public override void Start()
	{
		base.Start();
		this.step = string.Empty;
		this.panelTitle = "Login or register";
		// The method is found by name, first after 0.1 s and then every 1 s, so the button can lag
		// typing by up to a second.
		base.InvokeRepeating("DetermineIfReadyToProceed", 0.1f, 1f);
	}

	public override void HandleNextButtonPressed()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			UIPopupAccountManager.Instance.ShowNoInternetMessage();
		}
		else
		{
			base.HandleNextButtonPressed();
			BackButton.Instance.transform.localScale = Vector3.one;
			BackButton.Instance.uiMovable.Show_Animated(null);
		}
	}

	private void DetermineIfReadyToProceed()
	{
		// Text made only of spaces counts as filled in.
		if (this.userNameEmailInputField.text != string.Empty && this.passwordInputField.text != string.Empty)
		{
			this.buttonOverlay.transform.localScale = Vector3.zero;
			this.LoginButtonImage.raycastTarget = true;
		}
		else
		{
			this.buttonOverlay.transform.localScale = Vector3.one;
			this.LoginButtonImage.raycastTarget = false;
		}
	}
}
