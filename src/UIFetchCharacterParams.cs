/*
 * Shows an overlay while character parameters are fetched through GoogleSheetsConnector and hides
 * it when a sheet download is reported. A click on a UIButton or a Button on the same object
 * starts the fetch. Awake subscribes the handlers and OnDestroy removes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFetchCharacterParams : MonoBehaviour {

	[HideInInspector]
	public UIButton uiButton;

	[HideInInspector]
	public Button uiButtonRefresh;

	public GameObject overlay;

	void Awake() {
		uiButton = GetComponent<UIButton>();
		uiButtonRefresh = GetComponent<Button>();

		if (uiButton != null) {
			uiButton.OnClick += RefreshParameters;
		}

		if (uiButtonRefresh != null) {
			uiButtonRefresh.onClick.AddListener(RefreshParameters);
		}

		GoogleSheetsConnector.Instance.OnSheetDownloaded += DisableOverlay;

		// The overlay starts hidden. Any OnSheetDownloaded event hides it, whichever request
		// triggered the download.
		DisableOverlay();
	}

	void OnDestroy() {
		GoogleSheetsConnector.Instance.OnSheetDownloaded -= DisableOverlay;

		if (uiButton != null) {
			uiButton.OnClick -= RefreshParameters;
		}

		if (uiButtonRefresh != null) {
			uiButtonRefresh.onClick.RemoveListener(RefreshParameters);
		}
	}

	void RefreshParameters() {
		overlay.SetActive(true);
		GoogleSheetsConnector.Instance.GetCharacterAttributes();
	}

	void DisableOverlay() {
		overlay.SetActive(false);
	}
}
