/*
 * Offers a board-unlock flow in a popup, then plays a success animation. Start loads the stored
 * unlocks. If all are unlocked it only deactivates the object; otherwise it sets the Capture
 * unlocking flag and wires the buttons. Yes lifts the capture button onto the PopupMaster root,
 * shrinks this popup and starts a preset new game in map mode, and pressing capture later puts the
 * button back. ShowSuccess scales in the success panel while two self-restarting coroutines cycle
 * hero and planet thumbnails. EndBoardUnlockSession stops these, destroys the popup, and then
 * either changes scene or turns the overlay off, depending on isBuildingGame.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GarvaRio;
using GameBuilder;

public class UIPopupBoardUnlock : UIPopupMenu
{
    public UIButton yesButton;
    public UIButton noButton;
    public UIButton dismissButton;

    // For hiding the Panel Header
    public GameObject panelHeader;

    // Variables and button for the flow
    public BuildManager manager;
    public StateController controller;
    public GameLibrary gameLibrary;
    public UIButton captureButton;
    /// <summary>
    /// The button's parent as found in Start, used by HandleCaptureButton to return the button
    /// after HandleYesButtonPressed moves it.
    /// </summary>
    UIMovable capturButtonUI;

    public Mode mapMode;
    Transform _captureButtonParent;
    TextMeshProUGUI _captureButtonLabel;
    bool _boardUnlocked = false;

    // Menu and animation variables for the ending animation
    public UIMenuPanel unlockBoardPanel;
    public UIMenuPanel successPanel;
    /// <summary>
    /// Looping pulse started by ShowSuccess, kept so EndBoardUnlockSession can kill it.
    /// </summary>
    public Tweener animation;
    public GameObject successLabel;
    public HeroThumbnail heroThumb;
    /// <summary>
    /// Position in LoopThruCharacters' eight-step cycle; 7 wraps to 0.
    /// </summary>
    public int heroChoiceInt;
    public Image planetThumb;
    /// <summary>
    /// Position in LoopThruPlanets' five-step cycle; 4 wraps to 0.
    /// </summary>
    public int planetChoiceInt;
    public AudioSource successAudio;

    /// <summary>
    /// Set by RemoveFromScene, after which EndBoardUnlockSession turns the overlay off instead of
    /// switching to the game builder scene.
    /// </summary>
    public bool isBuildingGame = false;

    public GameObject yesIHaveABoardSection;
    public GameObject noIDontHaveABoardSection;
    public UIButton okDismissButton;

    private static TweenCallback hc;

    void Awake()
    {
        hasOwnDismiss = true;
        // The text field is here
        _captureButtonLabel = captureButton.GetComponentInChildren<TextMeshProUGUI>();
    }

    void Start()
    {
        // Load unlocks, don't show popup if board content is unlocked
        Unlocks u = new Unlocks();
        u.Load(PrefsManager.Instance.unlocks);
        _boardUnlocked = u.IsAllUnlocked();

        // base.Start runs only while content is still locked. When everything is unlocked, no base
        // setup or button wiring happens and the object is simply disabled.
        if (!_boardUnlocked)
        {
            base.Start();

            // Flag Turn on dat unlocki
            Capture.UnlockingContent = true;

            yesButton.OnClick += HandleYesButtonPressed;
            // Both "No" and the OK button lead to RemoveFromScene.
            noButton.OnClick += RemoveFromScene;
            okDismissButton.OnClick += RemoveFromScene;
            dismissButton.OnClick += EndBoardUnlockSession;
            captureButton.OnClick += HandleCaptureButton;
            _captureButtonParent = captureButton.transform.parent;
            capturButtonUI = captureButton.GetComponent<UIMovable>();
        }
        else
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Removing a handler that was never added, as in the already-unlocked case, does nothing. The
    /// null checks cover destroyed Unity objects, which compare equal to null.
    /// </summary>
    void OnDestroy()
    {
        if (yesButton != null)
            yesButton.OnClick -= HandleYesButtonPressed;
        if (noButton != null)
            noButton.OnClick -= RemoveFromScene;
        if (dismissButton != null)
            dismissButton.OnClick -= EndBoardUnlockSession;
        if (captureButton != null)
            captureButton.OnClick -= HandleCaptureButton;
    }

    #region New Game Button Flow

    /// <summary>
    /// "No" button, to hide the popoup (gameobject) completely
    /// </summary>
    void RemoveFromScene()
    {
		// Records that the user declined, so a later EndBoardUnlockSession turns the overlay off
		// rather than opening the game builder.
		isBuildingGame = true;
        // Added to the dismissal's own completion (which hands the shared background back), as OnComplete would replace it.
        DismissAndReturnTween().onComplete += () =>
        {
            gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// "Complete" button, to hide the popoup and destroy it
    /// </summary>
    void EndBoardUnlockSession()
    {
        // Stops the two thumbnail cycles by name, since each restarts itself every half second.
        StopCoroutine("LoopThruCharacters");
        StopCoroutine("LoopThruPlanets");
        animation.Kill(false);
        // ShowSuccess attached the shared background to the success panel, and destroying this
        // object would take its children with it. So the background goes back under PopupMaster
        // and is hidden first.
        PopupBackground.Instance.transform.SetParent(PopupMaster.Instance.transform);
        PopupBackground.Instance.transform.localScale = Vector3.zero;
        // Only the destroy waits for the shrink. The scene switch or overlay change below starts
        // at once.
        gameObject.transform.DOScale(0, UIAnimationManager.speedMedium).Play()
            .OnComplete(() =>
                {
                    Destroy(gameObject);
                });
        if (!isBuildingGame)
        { 
            ClashCanvas.Instance.ClashToScene(SceneName.GameBuilder);
        }
        else
        {
            OverlayController.Instance.ui.SetState(ActiveState.OFF);
        }
    }

    /// <summary>
    /// Yes button, allows the gameObject to do it's stuff
    /// </summary>
    void HandleYesButtonPressed()
    {
        // Lifts the capture button onto the PopupMaster root so it stays visible while this popup
        // scales to zero.
        captureButton.transform.SetParent(PopupMaster.Instance.transform);
        captureButton.transform.localScale = Vector3.one;
        captureButton.transform.localPosition = Vector3.zero;
        _captureButtonLabel.transform.localScale = Vector3.one;
        gameObject.transform.DOScale(0, UIAnimationManager.speedMedium).Play()
            .OnComplete(() =>
                {
                    // The unlock panel is zeroed only after the shrink ends, so a later
                    // ShowSuccess that restores this object's scale does not show it again.
                    unlockBoardPanel.transform.localScale = Vector3.zero;
                });

        // Necessary for our state machine to go back to the menu when navigating back from scanning the board
        controller.shouldForceFlow = true;

        // Init the Game to Setup Mode
        Game game = manager.CreateGame();

        // Mimic board selection
        manager.SetTheme(Locale.TatooineB);
        manager.SetCharacter(CharacterOption.Luke);
        manager.SetTitle("New Game");

        controller.SwitchMode(mapMode);
    }

    /// <summary>
    /// Puts the capture button back under the parent saved in Start, shows it, hides its label and
    /// turns the overlay UI off.
    /// </summary>
    void HandleCaptureButton()
    {
        captureButton.transform.SetParent(_captureButtonParent);
        captureButton.transform.localScale = Vector3.one;
        capturButtonUI.Show();
        _captureButtonLabel.transform.localScale = Vector3.zero;
        OverlayController.Instance.ui.SetState(ActiveState.OFF);
    }
    #endregion


    #region Board Unlocked Animations
    /// <summary>
    /// Reactivates the object if RemoveFromScene disabled it, which StartCoroutine also needs. It
    /// hides the header and restores full scale after earlier shrinks. The overlay UI comes back
    /// only when the success panel finishes scaling in.
    /// </summary>
    public void ShowSuccess()
    {
        if (!gameObject.activeInHierarchy)
            gameObject.SetActive(true);

        panelHeader.transform.localScale = Vector3.zero;

        gameObject.transform.localScale = Vector3.one;
        successAudio.Play();
        PopupBackground.Instance.Attach(successPanel.transform);

        successPanel.transform.DOScale(1, UIAnimationManager.speedMedium).Play()
        .OnComplete(() =>
            {
                OverlayController.Instance.ui.SetState(ActiveState.ON);
            });
        // SetLoops(-1, Yoyo) pulses the label between its current scale and 1.2 until
        // EndBoardUnlockSession kills the tween.
        animation = successLabel.transform.DOScale(1.2f, UIAnimationManager.speedSlow).Play().SetLoops(-1, LoopType.Yoyo);
        StartCoroutine("LoopThruCharacters");
        StartCoroutine("LoopThruPlanets");
    }

    /// <summary>
    /// Terrible way to iterate through the lists
    /// </summary>
    /// <returns>The thru characters.</returns>
    IEnumerator LoopThruCharacters()
    {
        // A value outside 0–7 matches no branch, so nothing changes, but the chain still restarts.
        if (heroChoiceInt == 0)
        {
            heroThumb.DisplayHeroAvatar(CharacterOption.Luke, Locale.HothA);
            heroChoiceInt = 1;
        }
        else if (heroChoiceInt == 1)
        {
            heroThumb.DisplayHeroAvatar(CharacterOption.Chewie, Locale.HothA);
            heroChoiceInt = 2;
        }
        else if (heroChoiceInt == 2)
        {
            heroThumb.DisplayHeroAvatar(CharacterOption.Leia, Locale.DeathStarA);
            heroChoiceInt = 3;
        }
        else if (heroChoiceInt == 3)
        {
            heroThumb.DisplayHeroAvatar(CharacterOption.Han, Locale.TatooineA);
            heroChoiceInt = 4;
        }
        else if (heroChoiceInt == 4)
        {
            heroThumb.DisplayHeroAvatar(CharacterOption.Vader, Locale.HothA);
            heroChoiceInt = 5;
        }
        else if (heroChoiceInt == 5)
        {
            heroThumb.DisplayHeroAvatar(CharacterOption.Emperor, Locale.HothA);
            heroChoiceInt = 6;
        }
        else if (heroChoiceInt == 6)
        {
            heroThumb.DisplayHeroAvatar(CharacterOption.Boba, Locale.HothA);
            heroChoiceInt = 7;
        }
        else if (heroChoiceInt == 7)
        {
            heroThumb.DisplayHeroAvatar(CharacterOption.Greedo, Locale.HothA);
            heroChoiceInt = 0;
        }
        
        yield return new WaitForSeconds(0.5f);

        StartCoroutine("LoopThruCharacters");
    }

    /// <summary>
    /// Same pattern over five sprites looked up in AssetManager's locale sprite table; 4 wraps to
    /// 0.
    /// </summary>
    IEnumerator LoopThruPlanets()
    {
        if (planetChoiceInt == 0)
        {
            planetThumb.sprite = AssetManager.Instance.localeSprites[Locale.TatooineA];
            planetChoiceInt = 1;
        }
        else if (planetChoiceInt == 1)
        {
            planetThumb.sprite = AssetManager.Instance.localeSprites[Locale.HothA];
            planetChoiceInt = 2;
        }
        else if (planetChoiceInt == 2)
        {
            planetThumb.sprite = AssetManager.Instance.localeSprites[Locale.TatooineB];
            planetChoiceInt = 3;
        }
        else if (planetChoiceInt == 3)
        {
            planetThumb.sprite = AssetManager.Instance.localeSprites[Locale.EndorA];
            planetChoiceInt = 4;
        }
        else if (planetChoiceInt == 4)
        {
            planetThumb.sprite = AssetManager.Instance.localeSprites[Locale.DeathStarA];
            planetChoiceInt = 0;
        }

        yield return new WaitForSeconds(0.5f);

        StartCoroutine("LoopThruPlanets");
    }
    #endregion
}
