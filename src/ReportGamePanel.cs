/*
 * Sends a report about a game to the server as a request on a report path. Init must have supplied
 * the game, because the URL uses its id. An empty comment shows the error text and sends nothing.
 * Otherwise the reason is taken from the toggles, and the panel is dismissed when the request
 * ends, whether or not it succeeded.
 */
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ReportGamePanel : UIMenuPanel
{
	public UIButton reportGameButton;

	public TMP_InputField reportGameComments;

	public Toggle offensiveToggle;

	public Toggle brokenToggle;

	private Game _currentGame;

	public TextMeshProUGUI uiTextErrorMessage;


	private void Start()
	{
		// The error text is hidden by scaling it to zero, and shown again by scaling it to one.
		this.uiTextErrorMessage.rectTransform.localScale = Vector3.zero;
		this.reportGameButton.OnClick += this.HandleReportGameButtonPressed;
	}

	private void OnDestroy()
	{
		this.reportGameButton.OnClick -= this.HandleReportGameButtonPressed;
	}

	public void Init(Game game)
	{
		this._currentGame = game;
	}

	private bool validate()
	{
		// Comments made only of spaces still pass.
		return !string.IsNullOrEmpty(this.reportGameComments.text);
	}

	private void HandleReportGameButtonPressed()
	{
		if (!this.validate())
		{
			this.uiTextErrorMessage.rectTransform.localScale = Vector3.one;
		}
		else
		{
			this.uiTextErrorMessage.rectTransform.localScale = Vector3.zero;
			string reason = "Unknown";
			// Broken wins if both toggles are on, and with neither on the reason stays "Unknown".
			if (this.brokenToggle.isOn)
			{
				reason = "Broken";
			}
			else if (this.offensiveToggle.isOn)
			{
				reason = "Offensive";
			}
			// For example, id abc, Broken and "lag & more" give report/abc?reason=Broken&comments=lag%20%26%20more.
			ServerInterface.GetUrl(string.Concat(new string[]
			{
				"report/",
				this._currentGame._id,
				"?reason=",
				reason,
				"&comments=",
				System.Uri.EscapeDataString(this.reportGameComments.text)
			}), true, delegate(bool didGet, string output)
			{
				// A failure is only logged, and the panel closes either way.
				if (!didGet)
				{
					Debug.LogError("Error reporting Game: " + output);
				}
				this.controller.Dismiss();
			});
		}
	}
}
