/*
 * A home menu panel that HomeMiniController creates, assigns itself to as controller, and shows or
 * hides as the player enters and leaves the menu area. Show and Hide play animator states, and
 * Start sets the panel to zero alpha. Each of its three buttons leads to a scene through
 * ClashCanvas. Before leaving, it removes its own button handlers and asks the controller to clean
 * up the nav button and menu.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class UIHomeMenu : MonoBehaviour {

  [HideInInspector] public RectTransform rect;
  [HideInInspector] public CanvasGroup canvasGroup;
  [HideInInspector] public Animator animator;

  [HideInInspector] public HomeMiniController controller;

  public UIButton uiButtonStory;
  public UIButton uiButtonGameBuilder;
  public UIButton uiButtonArcade;
  
  void Awake() {
    // Cached in Awake, which runs during Instantiate, so they are ready before the creating
    // controller calls Show or Hide.
    rect = transform as RectTransform;
    canvasGroup = GetComponent<CanvasGroup>();
    animator = GetComponent<Animator>();
  }

  private void Start() {
    uiButtonStory.OnClick += HandleStoryButtonPressed;
    uiButtonGameBuilder.OnClick += HandleBuildButtonPressed;
    uiButtonArcade.OnClick += HandleStarCadeButtonPressed;

    reset();
  }

  void OnDestroy() {
    RemoveListeners();
  }

  void RemoveListeners() {
    uiButtonStory.OnClick -= HandleStoryButtonPressed;
    uiButtonGameBuilder.OnClick -= HandleBuildButtonPressed;
    uiButtonArcade.OnClick -= HandleStarCadeButtonPressed;
  }

  void reset() {
    // Starts fully transparent; Show and Hide only play animator states.
    canvasGroup.alpha = 0f;
  }

  public void DestroyMe() {
    Destroy(this.gameObject);
  }

  public void Hide() {
    animator.Play("HomeMenuHide");
  }

  public void Show() {
    animator.Play("HomeMenu");
  }

  public void HideMenuButton () {
    controller.HideNavButton();
  }

  public void ShowMenuButton () {
    controller.ShowNavButton();
  }

  void HandleStoryButtonPressed() {
    Cleanup();
    ClashCanvas.Instance.ClashToScene(SceneName.Story);
  }

  void HandleBuildButtonPressed() {
    Cleanup();
    ClashCanvas.Instance.ClashToScene(SceneName.GameBuilder);
  }

  void HandleStarCadeButtonPressed() {
    // An offline press only relabels the arcade button; the listeners stay in place so it can be
    // pressed again.
    if (Application.internetReachability == NetworkReachability.NotReachable) {
      StartCoroutine(ShowNoInternetMessage());
    } else {
      Cleanup();
      ClashCanvas.Instance.ClashToScene(SceneName.StarCade);
    }
  }

  IEnumerator ShowNoInternetMessage()
  {
      TextMeshProUGUI textMeshObject = uiButtonArcade.GetComponentInChildren<TextMeshProUGUI>();
      // Keeps the current label so it can be restored after two seconds of scaled time.
      string initialText = textMeshObject.text;
      // A press while the message shows leaves it to the first press, which puts the label back.
      if (initialText == "No WiFi") yield break;
      textMeshObject.text = "No WiFi";
      yield return new WaitForSeconds(2);
      textMeshObject.text = initialText;
  }

  void Cleanup () {
    // Removing listeners first makes further presses do nothing while the scene change is under
    // way.
    RemoveListeners();
    controller.Cleanup();
  }
}
