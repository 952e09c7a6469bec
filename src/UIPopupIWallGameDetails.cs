using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GarvaRio;
using DG.Tweening;

/// <summary>
/// Popup showing one player-built game; assigning game fills every label, so the labels and outline
/// images must be wired before any assignment.
/// </summary>
public class UIPopupIWallGameDetails : UIPopupMenu
{
    private Game _game;
    public Game game
    {
        get
        {
            return _game;
        }
        set
        {
            // The setter reads owner, levels and lastModifiedDate straight away, so a game missing
            // any of them throws here instead of showing partial details.
            _game = value;
            gameTitle.text = _game.title;
            builderName.text = _game.owner.userName;
            roomCount.text = _game.levels.Count.ToString() + " rooms";
            publishDate.text = formattedDate();
            playCount.text = _game.plays.ToString() + " plays";
            hero.text = _game.heroChoice.ToString();
            locale.text = _game.locale.ToString();
            // Runs last so the outline and plus button colours always match the hero of the game
            // just assigned.
            displayLightOrDarkSideOutline(_game);
        }
    }

    /// Labels

    // The title of the game
    public TextMeshProUGUI gameTitle;

    // The name of the builder who published the game
    public TextMeshProUGUI builderName;

    // The play count for the game
    public TextMeshProUGUI playCount;

    // The amount of rooms in the game
    public TextMeshProUGUI roomCount;

    // The publish date of the game
    public TextMeshProUGUI publishDate;

    // The main playable hero for the game
    public TextMeshProUGUI hero;

    // The locale of the game
    public TextMeshProUGUI locale;

    // The like count for the game
    public TextMeshProUGUI likesCount;

    /// Buttons

    // Button that displays the map for the game
    public UIButton viewMapButton;

    // Plays the current game being displayed
    public UIButton playGameButton;

    // Marks the current game as added to the favorites
    public UIButton addToFavoritesButton;

    // Displays the share popup for the game
    public UIButton shareButton;

    // Marks the game sharing link as copied
    public UIButton copyLinkButton;

    // Handles reporting functionality
    public UIButton reportFlagButton;
    public UIButton reportButton;

    // Logs a follow request for the builder
    public UIButton followButton;

    /// Panels

    // The overview panel
    public UIMenuPanel overviewPanel;

    // The map panel
    public UIMenuPanel gameMapPanel;

    // The sharing panel
    public UIMenuPanel shareGamePanel;

    // The reporting panel
    public UIMenuPanel reportGamePanel;

    // The delete panel
    public UIMenuPanel deleteGamePanel;

    // Dark or light side outline
    public Image outline;

    // Plus button color
    public Image plusButton;

    /// METHODS ----

    // Sets up all button click events
    protected override void Start()
    {
        base.Start();
        viewMapButton.OnClick += HandleViewMapButtonPressed;
        playGameButton.OnClick += HandlePlayGameButtonPressed;
        addToFavoritesButton.OnClick += HandleAddToFavoritesButtonPressed;
        shareButton.OnClick += HandleShareButtonPressed;
        copyLinkButton.OnClick += HandleCopyLinkButtonPressed;
        reportButton.OnClick += HandleReportButtonPressed;
        reportFlagButton.OnClick += HandleReportFlagButtonPressed;
        followButton.OnClick += HandleFollowButtonPressed;
    }

    // Activates the view map panel
    void HandleViewMapButtonPressed()
    {
        // The map panel only starts once the overview slide-up finishes, so the two panels never
        // animate at the same time.
        overviewPanel.Deactivate(Direction.Up).OnComplete(() => gameMapPanel.Activate(Direction.Up));
    }

    // Plays the current game being displayed
    void HandlePlayGameButtonPressed()
    {
        // Unsubscribed first so a second tap during the scene transition cannot set the game and
        // start the transition again.
        playGameButton.OnClick -= HandlePlayGameButtonPressed;
        PersistController.Instance.SetGame(_game);
        ClashCanvas.Instance.ClashToScene(SceneName.Gameplay);
    }

    // Shows that the game was added to the favorites
    void HandleAddToFavoritesButtonPressed()
    {
        addToFavoritesButton.GetComponentInChildren<TextMeshProUGUI>().text = "Added to Favorites!";
    }

    // Activates the sharing panel
    void HandleShareButtonPressed()
    {
        // When PersistController.Alpha is set, share does nothing and the overview stays visible.
        if (!PersistController.Alpha)
        {
            // The share panel scales up only after the overview reaches zero scale, so only one
            // panel shows at a time.
            overviewPanel.transform.DOScale(0, UIAnimationManager.speedMedium).OnComplete(() =>
                shareGamePanel.transform.DOScale(1, UIAnimationManager.speedMedium));
        }
    }

    // Shows that the link to the current game was copied
    void HandleCopyLinkButtonPressed()
    {
        copyLinkButton.GetComponentInChildren<TextMeshProUGUI>().text = "Copied!";
    }

    // Hides the reporting panel and dismisses the popup
    void HandleReportButtonPressed()
    {
        // Dismiss waits for the report panel to finish shrinking, so the popup does not vanish
        // mid-animation.
        reportGamePanel.transform.DOScale(0, UIAnimationManager.speedMedium).OnComplete(() =>
            Dismiss());
    }

    // Activates the reporting panel
    void HandleReportFlagButtonPressed()
    {
        if (!PersistController.Alpha)
        {
            overviewPanel.transform.DOScale(0, UIAnimationManager.speedMedium).OnComplete(() =>
                reportGamePanel.transform.DOScale(1, UIAnimationManager.speedMedium));
        }
    }

    // Logs a follow request for the builder
    void HandleFollowButtonPressed()
    {
        Debug.Log("Follow");
    }

    // Displays the light or dark side outline around the image for the game
    void displayLightOrDarkSideOutline(Game game)
    {
        // Heroes 0 to 3 of CharacterOption (the light side) get the first colour, the others the
        // second.
        if ((int)game.heroChoice < 4)
        {
            outline.color = new Color(0.2117647f, 0.7490196f, 0.8901961f);
            plusButton.color = new Color(0.2117647f, 0.7490196f, 0.8901961f);
        }
        else
        {
            outline.color = new Color(0.8588235f, 0.1764706f, 0.2431373f);
            plusButton.color = new Color(0.8588235f, 0.1764706f, 0.2431373f);
        }
    }

    // Displays the formatted date for the publish date
    string formattedDate()
    {
        // Convert.ToDateTime parses with the current culture and throws on text it cannot read,
        // which would stop the game setter partway.
        return System.Convert.ToDateTime(_game.lastModifiedDate).ToString("MM/dd/yyyy");
    }
}
