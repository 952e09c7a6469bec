/*
 * Drives a button-based home screen. It sets the overlay's UI camera, shows the version number,
 * plays the theme and hooks three buttons to scene changes through ClashCanvas. OnDestroy removes
 * the same handlers that Start adds. The arcade button checks network reachability first and, when
 * offline, briefly relabels itself instead of changing scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeSceneController : MonoBehaviour {

  public Camera uiCamera;

  public UIButton campaignButton;
  public UIButton buildButton;
  public UIButton iWallButton;

  public TextMeshProUGUI uiTextVersion;

  private void Start() {
    OverlayController.Instance.SetUICamera(uiCamera);

    uiTextVersion.SetText(PersistController.Instance.versionNumber);
    SoundManager.Instance.PlayTheme();

    campaignButton.OnClick += HandleStoryButtonPressed;
    buildButton.OnClick += HandleBuildButtonPressed;
    iWallButton.OnClick += HandleStarCadeButtonPressed;

    ClashCanvas.Instance.TryOpen();
  }

  private void OnDestroy() {
    campaignButton.OnClick -= HandleStoryButtonPressed;
    buildButton.OnClick -= HandleBuildButtonPressed;
    iWallButton.OnClick -= HandleStarCadeButtonPressed;
  }

  void HandleStoryButtonPressed() {
    ClashCanvas.Instance.ClashToScene(SceneName.Story);
  }

  void HandleBuildButtonPressed() {
    ClashCanvas.Instance.ClashToScene(SceneName.GameBuilder);
  }

  void HandleStarCadeButtonPressed() {
    if (Application.internetReachability == NetworkReachability.NotReachable) {
      Debug.Log("Error. Check internet connection!");

      StartCoroutine(ShowNoInternetMessage());
    } else {
      ClashCanvas.Instance.ClashToScene(SceneName.StarCade);
    }
  }

/// <summary>
/// Shows the offline label for two seconds of scaled time, then sets a fixed label back rather than
/// the text it replaced.
/// </summary>
IEnumerator ShowNoInternetMessage()
  {
      TextMeshProUGUI TMPArcadeButtonText = iWallButton.GetComponentInChildren<TextMeshProUGUI>();
      TMPArcadeButtonText.text = "No WiFi";
      yield return new WaitForSeconds(2);
      TMPArcadeButtonText.text = "Arcade";
  }
}
