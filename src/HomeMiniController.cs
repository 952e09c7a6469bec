/*
 * Runs the home scene as a playable mini game. On start it loads the home game into the shared
 * gameplay systems, then either plays an intro animation (when arriving from the preload scene) or
 * goes straight to gameplay. TransitionToGame fades the game background in and turns time and
 * camera following back on. The first time the player lands on the ground, IntroComplete creates
 * the menu and a world collider. PlayerEnterMenuArea and PlayerExitMenuArea then zoom the camera
 * out and show the menu, or hide it again. Cleanup and OnDestroy tear down the nav button, the
 * menu, the collider and the tween.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class HomeMiniController : MonoBehaviour {

  [Header("Wire Deps")]
  public Camera uiCamera;

  public GameObject menuPrefab;
  public GameObject homeMenuCollider;

  public GameObject navButtonPrefab;
  GameObject navButtonInstance;

  public Material gameBackgroundMaterial;
  Material _gameBgMaterial;

  public GameObject introAnimationPrefab;
  GameObject _introAnimationInstance;

  /// <summary>
  /// Seconds of unscaled time left before the intro animator is told loading finished; zero or less
  /// means no countdown is running.
  /// </summary>
  float _loadIntroDelay;

  /// <summary>
  /// Unscaled time at which the background fade began; 0 means no fade is running.
  /// </summary>
  float _startFadeBackgroundTime;

  CharacterController2D _playerController;
  bool _introComplete;

  [Header("Zoom")]
  public Vector3 zoomedOut;
  public float zoomSpeed;
  public Ease zoomEase;

  Tweener _zoomOutTween;

  [HideInInspector] public HomeMenuCollider menuCollider;
  [HideInInspector] public HomeMiniCamera zoomCamera;
  [HideInInspector] public UIHomeMenu menu;

  public float backgroundFadeInTimeSeconds = 1f;

  private void Awake() {
    OverlayController.Instance.SetUICamera(uiCamera);
    SceneController.CurrentScene = SceneName.Home;
  }

  private void Start() {
    Debug.Log("PlayerPrefs.GetInt(CameraAccessGranted) " + PlayerPrefs.GetInt("CameraAccessGranted"));

    // Works on a copy, so changing transparency leaves the shared material asset untouched; the
    // copy starts fully transparent until TransitionToGame fades it in.
    _gameBgMaterial = Instantiate(gameBackgroundMaterial);
    _gameBgMaterial.SetFloat("_Transparency", 0f);

    createNavButton();

    GameDepsController.Instance.ToggleSmoothFollow(GarvaRio.ActiveState.OFF);
    LoadGame(AssetManager.HomeGame);

    // Coming from any scene other than preload skips the intro. The game restarts and the
    // background fades in at once, and a delay of 0 keeps the intro countdown in Update idle.
    if (SceneController.PreviousScene != SceneName.Preload) {
      SoundManager.Instance.PlayTheme();

      _loadIntroDelay = 0f;

      GameDepsController.Instance.gameplayController.RestartCurrentGame();

      TransitionToGame();

      ClashCanvas.Instance.TryOpen();
    }
    else {
      // Coming from preload, time is stopped and the intro plays. After one second of unscaled
      // time, Update plays the theme and sets isLoaded; the intro controller is handed this
      // controller so it can call back into it.
      _loadIntroDelay = 1f;

      GameDepsController.Instance.gameplayController.SetTimeScale(GarvaRio.ActiveState.OFF);

      _introAnimationInstance = Instantiate(introAnimationPrefab);
      _introAnimationInstance.transform.localPosition = Vector3.zero;
      _introAnimationInstance.transform.localScale = new Vector3(5f, 5f, 1f);

      IntroAnimationController introAnimationController = _introAnimationInstance.GetComponentInChildren<IntroAnimationController>();
      introAnimationController.sceneController = this;
    }

    _playerController = GameplayController.Instance.player.characterController;

    // Added to the shared gameplay camera at runtime and placed at a fixed start position; it
    // produces the zoom tweens used by the menu area.
    zoomCamera = GameDepsController.Instance.gameplayCamera.gameObject.AddComponent<HomeMiniCamera>();
    zoomCamera.transform.position = new Vector3(44f, 38f, -14f);
  }

  public void Cleanup () {
    NavButton.Instance.Deactivate();
    UINavMenu.Instance.Deactivate();
    Destroy(navButtonInstance);
  }

  private void OnDestroy() {
    GameDepsController.Instance.EnableHudElements();

    // Kill(false) stops the zoom without completing it, so its OnComplete, which calls menu.Show,
    // does not run.
    if (_zoomOutTween != null) _zoomOutTween.Kill(false);
    if (menu != null) menu.DestroyMe();
    if (menuCollider != null) Destroy(menuCollider.gameObject);

    // Releases the material copy made in Start.
    Destroy(_gameBgMaterial);

    SoundManager.Instance.StopAll(true);
  }

  private void Update() {
    if (_startFadeBackgroundTime > 0f) {
      // Fraction of the fade done, clamped at 1. With a 1 s fade started at t=10, t=10.25 gives
      // transparency 0.25, and from t=11 on it stays at 1.
      float adjustedTime = Mathf.Min(1f, (Time.unscaledTime - _startFadeBackgroundTime) / backgroundFadeInTimeSeconds);

      _gameBgMaterial.SetFloat("_Transparency", adjustedTime);

      // The exact comparison holds because Mathf.Min returns 1f itself once the fade is over,
      // which ends the fade.
      if (adjustedTime == 1f) {
        _startFadeBackgroundTime = 0f;
      }
    }

    if (_loadIntroDelay > 0f) {
      _loadIntroDelay -= Time.unscaledDeltaTime;

      if (_loadIntroDelay <= 0f) {
        SoundManager.Instance.PlayTheme();
        Animator animator = _introAnimationInstance.GetComponentInChildren<Animator>();
        animator.SetBool("isLoaded", true);
      }
    }
  }

  private void LateUpdate() {
    if (_playerController == null) return;

    // The intro completes once, on the first frame the player becomes grounded; the flag stops
    // later landings from creating a second menu.
    if (_playerController.collisionState.becameGroundedThisFrame && !_introComplete) {
      IntroComplete();
    }
  }

  void createNavButton() {
    navButtonInstance = OverlayController.Instance.InstantiatePrefab(navButtonPrefab);
    // Placed first among its siblings, so later overlay elements draw over it; it starts hidden.
    navButtonInstance.transform.SetAsFirstSibling();
    RectTransform rectTransform = NavButton.Instance.transform as RectTransform;
    rectTransform.anchoredPosition = Vector2.zero;
    HideNavButton();
  }

  public void TransitionToGame() {
    _startFadeBackgroundTime = Time.unscaledTime;
    if (_introAnimationInstance != null) Destroy(_introAnimationInstance);

    GameDepsController.Instance.gameplayController.SetTimeScale(GarvaRio.ActiveState.ON);
    GameDepsController.Instance.ToggleSmoothFollow(GarvaRio.ActiveState.ON);
    GameDepsController.Instance.SetSmoothFollowOffset(new Vector3(-1.91f, -0.438f, 14.1f));
  }

  /// <summary>
  /// Points the shared deps at this scene's UI camera and background copy, then loads and enables
  /// the game. Following, the HUD and virtual controls stay off until TransitionToGame and
  /// IntroComplete turn them back on.
  /// </summary>
  void LoadGame(GarvaRio.Game game) {
    GameDepsController gameDepsController = GameDepsController.Instance;
    GameplayController gameplayController = GameplayController.Instance;

    // Setup deps
    gameDepsController.SetUICamera(uiCamera);
    gameDepsController.SetBackgroundForGame(game, _gameBgMaterial);

    // Handle yo gameplay shit
    gameplayController.LoadGame(game);
    gameplayController.ToggleGameplay(GameplayController.ToggleState.On);

    // Stop following
    gameDepsController.ToggleSmoothFollow(GarvaRio.ActiveState.OFF);

    gameDepsController.DisableHudElements();
    gameDepsController.DisableVirtualControls();
  }

  /// <summary>
  /// Hides by scaling to zero, so the object stays active; ShowNavButton restores scale one.
  /// </summary>
  public void HideNavButton() {
    RectTransform rectTransform = NavButton.Instance.transform as RectTransform;
    rectTransform.localScale = Vector3.zero;
  }

  public void ShowNavButton() {
    RectTransform rectTransform = NavButton.Instance.transform as RectTransform;
    rectTransform.localScale = Vector3.one;
  }
  
  public void IntroComplete() {
    GameDepsController.Instance.EnableVirtualControls();

    GameObject menuInstance = OverlayController.Instance.InstantiatePrefab(menuPrefab);
    menuInstance.transform.SetAsFirstSibling();
    menu = menuInstance.GetComponent<UIHomeMenu>();
    menu.controller = this;

    // Replaces whatever zoom ease was set in the inspector.
    zoomEase = Ease.OutCubic;

    GameObject menuColliderInstance = Instantiate(homeMenuCollider);
    // Parented under the world wrapper so it sits in the game world with the player.
    menuColliderInstance.transform.SetParent(GameplayController.Instance.worldWrapperTransform);
    menuCollider = menuColliderInstance.GetComponent<HomeMenuCollider>();
    menuCollider.Init(this);

    _introComplete = true;
  }

  public void PlayerEnterMenuArea() {
    // Before the intro completes, only following is stopped; after it completes, a closer follow
    // offset is set as well.
    if (_introComplete) {
      GameDepsController.Instance.SetSmoothFollowOffset(new Vector3(-0.5f, -0.5f, 10f));
    }
    
    GameDepsController.Instance.ToggleSmoothFollow(GarvaRio.ActiveState.OFF);

    // A zoom that is still running is killed without completing before a new one starts, so only
    // one tween drives the camera.
    if (_zoomOutTween != null && _zoomOutTween.IsPlaying()) {
      _zoomOutTween.Kill(false);
    }

    _zoomOutTween = zoomCamera.ZoomOut(zoomedOut, zoomSpeed, zoomEase)
      .OnComplete(() => { menu.Show(); });
  }

  public void PlayerExitMenuArea() {
    // Does nothing until IntroComplete has created both the menu and the collider.
    if (menu == null || menuCollider == null) return;

    GameDepsController.Instance.ToggleSmoothFollow(GarvaRio.ActiveState.ON);

    // Stopping a running zoom keeps its OnComplete from showing the menu after the player has
    // left.
    if (_zoomOutTween.IsPlaying()) {
      _zoomOutTween.Kill(false);
    }

    if (menu) menu.Hide();
  }
}
