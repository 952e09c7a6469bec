/*
 * Popup with a game's details, in one of two modes set by the current scene. The arcade scene
 * offers play, download, report and favourite; any other scene offers edit, publish and delete.
 * Init fills texts, art, minimap and like state from a Game. Start then hides the other mode's
 * buttons and wires the handlers, and it reads game, so game must be assigned before Start runs.
 * Most handlers slide overviewPanel out and bring another panel in once that tween ends. The
 * shared DismissButton singleton is subscribed in Start and released in OnDestroy.
 */
using System;
using DG.Tweening;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILibraryGameMenu : UIPopupMenu
{
    public Game game;

    public TextMeshProUGUI gameTitle;
    public TextMeshProUGUI gameTitleB;
    public TextMeshProUGUI builderName;
    public TextMeshProUGUI playCount;
    public TextMeshProUGUI roomCount;
    public TextMeshProUGUI publishDate;
    public TextMeshProUGUI adminFeedback;
    public TextMeshProUGUI adminTitle;

    public UIButton deleteGameButton;
    public UIButton editGameButton;
    public PublishButton publishAfterWarningButton;
    public UIButton publishGameButton;
    public UIButton playGameButton;
    public UIButton downloadButton;
    public UIButton reportFlagButton;
    public UIButton addToFavoritesButton;
    public UIButton adminFeedbackButton;
    public Image favoritesButtonUnderLayer;


    public UIMenuPanel overviewPanel;
    public UIMenuPanel deleteGamePanel;
    public UIMenuPanel shareGamePanel;
    public UIMenuPanel publishGamePanel;
    public UIMenuPanel adminFeedbackPanel;
    public ReportGamePanel reportGamePanel;

    public Image outline;
    public Image plusButton;
    public Image levelPlanet;

    public Sprite jabbasPalacePlanet;
    public Sprite mosEisleyPlanet;
    public Sprite hothPlanet;
    public Sprite endorPlanet;
    public Sprite deathStarPlanet;

    /// <summary>
    /// Set by determineScene in Start; true in the arcade scene.
    /// </summary>
    private bool isForArcade;
    /// <summary>
    /// Makes the download button two-step: false means the next press fetches and saves the game,
    /// true means it opens the builder.
    /// </summary>
    private bool hasDownloaded;
    private Game _downloadedGame;
    /// <summary>
    /// Blocks repeat favourite presses while a like request is in flight; it is cleared again only
    /// if the request fails.
    /// </summary>
    private bool canClickFavoriteButton;

    public GameObject favoritesSection;

    [HideInInspector]
    public GameBuilder.GameLibraryItem gameLibraryItem;

    [HideInInspector]
    public HeroThumbnail heroThumb;

    [HideInInspector]
    public Minimap minimap;

    public Sprite activeLike;
    public Sprite inactiveLike;
    public Image likeIndicator;

    public HideWhileLoading[] hideWhileLoading;
    public RectTransform loadingIndicator;

    void Awake()
    {
        // GetComponentInChildren also checks this object itself and returns the first match.
        heroThumb = GetComponentInChildren<HeroThumbnail>();
        minimap = GetComponentInChildren<Minimap>();
        hasOwnBackground = true;
    }

    protected override void Start()
    {
        base.Start();

        determineScene();

        // The mode decides which handlers are wired. The arcade subscribes play, download, report
        // and admin feedback; the builder subscribes edit and publish.
        if (isForArcade)
        {
            hasDownloaded = false;
            setupArcadeUI();
            playGameButton.OnClick += HandlePlayGameButtonPressed;
            downloadButton.OnClick += HandleDownloadButtonPressed;
            reportFlagButton.OnClick += HandleReportFlagButtonPressed;
            adminFeedbackButton.OnClick += HandleAdminFeedbackButtonPressed;
        }
        else
        {
            hideAdminMessage();
            publishAfterWarningButton.Init(GameBuilderSceneController.Instance.buildManager, this);
            setupGameBuilderUI();
            editGameButton.OnClick += HandleEditGameButtonPressed;
            publishGameButton.OnClick += HandlePublishGameButtonPressed;
            publishAfterWarningButton.OnClick += HandlePublishGameAfterWarningButtonPressed;

            if (game.published)
            {
                publishAfterWarningButton.buttonText.text = "Republish";
            }

            // Hero, planet and minimap are set here as well as in Init, so the builder view shows
            // them from game at Start.
            heroThumb.DisplayHeroAvatar(game.heroChoice, game.locale);
            displayPlanetArt();
            minimap.SetupForGame(game);
            minimap.transform.localScale = Vector3.one;
        }

        DismissButton.Instance.OnClick += HandleDismissButtonPressed;
        // Added once here, for both scenes (the arcade hides the button).
        deleteGameButton.OnClick += HandleDeleteButtonPressed;

        // With no active user the whole favourites section is shrunk to zero, which hides it.
        if (!UserStateManager.Instance.HasActiveUser())
        {
            favoritesSection.transform.localScale = Vector3.zero;
        }

        // Favourite presses are accepted only from here on.
        canClickFavoriteButton = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        DismissButton.Instance.OnClick -= HandleDismissButtonPressed;
    }

    /// <summary>
    /// A press on the shared dismiss button only locks this mode's buttons, the shared one
    /// included.
    /// </summary>
    private void HandleDismissButtonPressed()
    {
        if (isForArcade)
        {
            SetArcadeButtonsInteractable(false);
        }
        else
        {
            SetBuilderButtonsInteractable(false);
        }
    }

    public void DelayedDismiss()
    {
        // Tweening scale to 1 over one second serves as a one-second delay before the close steps
        // run.
        transform.DOScale(1f, 1f).Play().OnComplete(() =>
        {
            HandleDismissButtonPressed();
            // HandleDismissButtonPressed just turned this off; turning it back on lets the shared
            // button work again once this popup is gone.
            DismissButton.Instance.interactable = true;
            Dismiss();
        });
    }

    public void Init(Game _game)
    {
        game = _game;

        gameTitle.text = game.title;
        gameTitleB.text = game.title;
        builderName.text = game.owner.userName;

        // An arcade game carries a levelCount; elsewhere the rooms are counted from the loaded
        // levels list.
        if (SceneController.CurrentScene == SceneName.StarCade)
        {
            roomCount.text = game.levelCount + " rooms";
            
            //only show admin message if you own it
            if (gameIsMine())
            {
                if (!string.IsNullOrEmpty(game.adminMessage))
                {
                    showAdminMessageButton(game);
                }
            }
            else
            {
                // Someone else's game never shows admin feedback or the download button.
                hideAdminMessage();
                hideDownloadButton();
            }
        }
        else
        {
            roomCount.text = game.levels.Count + " rooms";
            hideDownloadButton();
        }

        publishDate.text = formattedDate();

        // Zero plays leaves playCount's text as it was; 1 reads "1 play" and 5 reads "5 plays".
        if (game.plays == 1)
        {
            playCount.text = game.plays + " play";
        }
        else if (game.plays > 1)
        {
            playCount.text = game.plays + " plays";
        }

        displayLightOrDarkSideOutline(game);
     
        // The favourite handler is subscribed only for a game not yet liked, so a liked game's
        // button does nothing.
        if (PrefsManager.Instance.isLoggedIn && UserStateManager.Instance != null)
        {
            if (UserStateManager.Instance.currentUser.likes.Contains(game._id))
            {
                likeIndicator.sprite = activeLike;
            }
            else
            {
                addToFavoritesButton.OnClick += HandleAddToFavoritesButtonPressed;
                likeIndicator.sprite = inactiveLike;
            }
        }

        heroThumb.DisplayHeroAvatar(game.heroChoice, game.locale);
        displayPlanetArt();
        minimap.SetupForGame(game);
        minimap.transform.localScale = Vector3.one;

        // Loading is over: the loading indicator shrinks away and the hidden parts come back.
        loadingIndicator.localScale = Vector3.zero;
        foreach (var hider in hideWhileLoading)
        {
            hider.Show();
        }
    }

    private bool gameIsMine()
    {
        // Ownership needs a logged-in user, a user manager and an owner, and then compares ids;
        // any missing piece counts as not owned.
        return PrefsManager.Instance.isLoggedIn && UserStateManager.Instance != null && game.owner != null && game.owner._id == UserStateManager.Instance.currentUser._id;
    }

    private void showAdminMessageButton(Game game)
    {
        adminFeedbackButton.transform.localScale = Vector2.one;
    }

    private void hideAdminMessage()
    {
        adminFeedbackButton.transform.localScale = Vector2.zero;
    }

    private void HandleDeleteButtonPressed()
    {
        // The delete panel comes in only after the overview's slide-up tween completes, so the two
        // panels never animate at once.
        overviewPanel.Deactivate(Direction.Up).OnComplete(() =>
        {
            deleteGamePanel.Activate(Direction.Up);
        });
    }

    private void HandleEditGameButtonPressed()
    {
        CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.BuilderEditExistingGame);
        DismissAndReturnTween().onComplete += () =>
        {
            // Selection waits for the dismiss tween, so the builder opens only after the popup is
            // gone; added to the tween's own completion, which OnComplete would replace (the popup
            // then stayed, hidden, with the shared dismiss button).
            gameLibraryItem.gameLibrary.splashMode.SelectGame(gameLibraryItem.fullGame);
        };
    }

    private void HandlePublishGameButtonPressed()
    {
        CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.BuilderPublishGameWarningViewed);
        overviewPanel.Deactivate(Direction.Up).OnComplete(() =>
        {
            publishGamePanel.Activate(Direction.Up);
        });
    }

    private void HandleAdminFeedbackButtonPressed()
    {
        // The admin title and message are filled from this menu's game before the panel appears.
        CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.BuilderAdminFeedbackViewed);
        adminTitle.text = "There was a problem with your game.";
        adminFeedback.text = this.game.adminMessage;
        overviewPanel.Deactivate(Direction.Up).OnComplete(() =>
        {
            adminFeedbackPanel.Activate(Direction.Up);
        });
    }

    private void HandlePublishGameAfterWarningButtonPressed()
    {
        CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.BuilderPublishGame);
        // This publishes the library item's full game, not the menu's game field.
        publishAfterWarningButton.Publish(gameLibraryItem.fullGame);
    }

    private void HandlePlayGameButtonPressed()
    {
        // Play and dismiss are locked first, so a second tap cannot start another transition.
        playGameButton.interactable = false;
        DismissButton.Instance.interactable = false;
        CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.ArcadePlayGame);
        // The game is stored in PersistController and started before the popup closes and the
        // switch to the gameplay scene begins.
        PersistController.Instance.SetGame(game);
        game.PlayGame();
        Dismiss();
        ClashCanvas.Instance.ClashToScene(SceneName.Gameplay);
    }

    /// <summary>
    /// Locks or unlocks the arcade-mode buttons together with the shared dismiss button.
    /// </summary>
    private void SetArcadeButtonsInteractable(bool interactable)
    {
        DismissButton.Instance.interactable = interactable;
        playGameButton.interactable = interactable;
        downloadButton.interactable = interactable;
        reportFlagButton.interactable = interactable;
        addToFavoritesButton.interactable = interactable;
    }

    /// <summary>
    /// Does the same for the builder-mode buttons.
    /// </summary>
    private void SetBuilderButtonsInteractable(bool interactable)
    {
        DismissButton.Instance.interactable = interactable;
        editGameButton.interactable = interactable;
        publishGameButton.interactable = interactable;
        deleteGameButton.interactable = interactable;
        publishAfterWarningButton.interactable = interactable;
    }

    private void HandleDownloadButtonPressed()
    {
        CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.ArcadeDownloadOwnGame);
        // The arcade buttons stay locked while the request is pending; each outcome unlocks them.
        SetArcadeButtonsInteractable(false);
        if (!hasDownloaded)
        {
            var textMesh = downloadButton.GetComponentInChildren<TextMeshProUGUI>();
            textMesh.text = "Loading";
            // Fetches the full game by id from the v2 games endpoint; the Game constructor parses
            // the response.
            ServerInterface.GetUrl("v2/games/" + game._id, false, (bool didGet, string response) =>
            {
                if (didGet)
                {
                    _downloadedGame = new Game(response);
                    // Save's result decides success. After a failure hasDownloaded stays false, so
                    // the next press fetches again.
                    if (_downloadedGame.Save())
                    {
                        hasDownloaded = true;
                        textMesh.text = "Success!\nEdit now";
                    }
                    else
                    {
                        textMesh.text = "Error";
                        // As on a server error, the buttons come back before the throw, so the
                        // popup can be closed.
                        SetArcadeButtonsInteractable(true);
                        throw new System.Exception("Save error");
                    }
                    SetArcadeButtonsInteractable(true);
                }
                else
                {
                    textMesh.text = "Error";
                    SetArcadeButtonsInteractable(true);
                    throw new System.Exception("Server error");
                }
            });
        }
        else
        {
            // On a press after a successful download, the buttons are unlocked and the builder
            // scene opens, with this menu passed along.
            SetArcadeButtonsInteractable(true);
            ClashCanvas.Instance.ClashToScene(SceneName.GameBuilder, this);
        }
    }
    private void HandleReportFlagButtonPressed() 
    {
        // Buttons stay locked from the overview's exit until the report panel has fully arrived.
        SetArcadeButtonsInteractable(false);
        overviewPanel.Deactivate(Direction.Up).OnComplete(() =>
            {
                reportGamePanel.Init(game);
                reportGamePanel.Activate(Direction.Up).OnComplete(() =>
                    {
                        SetArcadeButtonsInteractable(true);
                    });
            });
    }
    private void HandleAddToFavoritesButtonPressed() 
    {
        // Presses are dropped while a like request is pending, and after a successful like.
        if (!canClickFavoriteButton)
        {
            return;
        }
        CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.ArcadeFavoriteGame);
        canClickFavoriteButton = false;
        LikeGameAndRefreshLibrary();
    }

    private void LikeGameAndRefreshLibrary()
    {
        // The callback reports whether the like succeeded. Success marks the game favourited and
        // keeps presses blocked; failure reopens them for a retry.
        UserStateManager.Instance.currentUser.likeGame(game._id, didLike =>
        {
            if (didLike)
            {
                addToFavoritesButton.GetComponentInChildren<TextMeshProUGUI>().text = "Favorited!";
                likeIndicator.sprite = activeLike;
                canClickFavoriteButton = false;
            }
            else
            {
                canClickFavoriteButton = true;
            }
        });
    }

    private void displayLightOrDarkSideOutline(Game game)
    {
        // Light-side heroes get the first colour, the others the second.
        if (CharacterUtilities.GetHeroSide(game.heroChoice) == Project.Side.Light)
        {
            // Each channel is divided by 255 to get Unity's 0 to 1 range, so 54 becomes about
            // 0.21.
            outline.color = new Color(54f / 255, 191f / 255, 227f / 255, 1f);
            plusButton.color = new Color(54f / 255, 191f / 255, 227f / 255, 1f);
        }
        else
        {
            outline.color = new Color(219f / 255, 45f / 255, 62f / 255, 1f);
            plusButton.color = new Color(219f / 255, 45f / 255, 62f / 255, 1f);
        }
    }

    private string formattedDate()
    {
        // Convert.ToDateTime parses with the current culture and throws FormatException on text it
        // cannot read.
        var date = System.Convert.ToDateTime(game.lastModifiedDate);
        // The slashes in the format stand for the culture's date separator, so the output may use
        // another character.
        return date.ToString("MM/dd/yyyy");
    }

    private void setupArcadeUI()
    {
        // Builder-only buttons are hidden by zero scale rather than deactivated, so their handlers
        // stay attached.
        editGameButton.transform.localScale = Vector3.zero;
        publishGameButton.transform.localScale = Vector3.zero;
        deleteGameButton.transform.localScale = Vector3.zero;
    }

    private void setupGameBuilderUI()
    {
        // Arcade-only controls, the favourite underlay and the admin button are hidden the same
        // way.
        playGameButton.transform.localScale = Vector3.zero;
        downloadButton.transform.localScale = Vector3.zero;
        reportFlagButton.transform.localScale = Vector3.zero;
        addToFavoritesButton.transform.localScale = Vector3.zero;
        favoritesButtonUnderLayer.transform.localScale = Vector3.zero;
        hideAdminMessage();
    }

    private void determineScene()
    {
        // Any scene but the arcade counts as the builder.
        if (SceneController.CurrentScene == SceneName.StarCade)
        {
            isForArcade = true;
        }
        else
        {
            isForArcade = false;
        }
    }

    private void displayPlanetArt()
    {
        // Each supported locale maps to its planet sprite. Any other locale logs an error and
        // keeps the sprite already set.
        if (game.locale == Locale.TatooineA)
        {
            levelPlanet.sprite = jabbasPalacePlanet;
        }
        else if (game.locale == Locale.TatooineB)
        {
            levelPlanet.sprite = mosEisleyPlanet;
        }    
        else if (game.locale == Locale.HothA)
        {
            levelPlanet.sprite = hothPlanet;
        }
        else if (game.locale == Locale.EndorA)
        {
            levelPlanet.sprite = endorPlanet;
        }
        else if (game.locale == Locale.DeathStarA)
        {
            levelPlanet.sprite = deathStarPlanet;
        }
        else
        {
            Debug.LogError("That planet/level doesnt exist anymore. We cut scope");
        }
    }

    private void hideDownloadButton()
    {
        downloadButton.transform.localScale = Vector3.zero;
        // The play button moves 115 units right into the freed space; each call adds another 115.
        playGameButton.rect.anchoredPosition += new Vector2(115.0f, 0.0f);
    }
}
