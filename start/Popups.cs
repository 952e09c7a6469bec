// The overlay's popups and menus as prefabs (pause, world map, level end, settings, help), and the persistent overlay's
// story panel, the nav menu's popups and the popups' shared background and dismiss button. Only what the scripts read is built.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Prefabs
{
    /// <summary>
    /// The same path strings register the builders in RegisterPopups and fetch the prefabs in
    /// OverlayParts, so both must use these constants.
    /// </summary>
    public const string PauseMenuPath = "UI/PauseMenu", GameMapPath = "UI/GameMap", EndGamePath = "UI/EndGame", SettingsPath = "UI/Settings",
        HelpPath = "UI/Help";

    static void RegisterPopups()
    {
        Player.RegisterPrefab(PauseMenuPath, PauseMenu);
        Player.RegisterPrefab(GameMapPath, GameMap);
        Player.RegisterPrefab(EndGamePath, EndGame);
        Player.RegisterPrefab(SettingsPath, Settings);
        Player.RegisterPrefab(HelpPath, Help);
    }

    // The persistent overlay's parts: the story panel (hidden below the screen), the nav menu's popups, and under PopupMaster
    // the background and dismiss button that the popups borrow; PopupMaster stays the overlay's last child.
    static void OverlayParts(OverlayController overlay, Transform popupMaster)
    {
        // The story panel's hidden position is 1000 units below, and it starts hidden.
        GameObject story = Movable("StoryPanel", overlay.transform, new Vector2(0f, -1000f), true, typeof(StoryBlockPanel));
        var panel = story.GetComponent<StoryBlockPanel>();
        panel.uiRenderer = Scenes.UI("Deco", story.transform, typeof(RawImage)).GetComponent<RawImage>();
        // The story text starts empty.
        panel.uiText = Label("Text", story.transform, "");
        panel.uiButtonDismiss = Button<UIButton>("DismissStory", story.transform);
        panel.openSound = Clip("StoryOpen", 1);
        overlay.storyPanel = panel;

        // The overlay must already contain a UINavMenu below it; otherwise the next line has no
        // menu to assign to.
        var menu = overlay.GetComponentInChildren<UINavMenu>();
        // These lookups use the keys that RegisterPopups registers.
        menu.settingsPopupPrefab = Player.Prefab(SettingsPath);
        menu.helpPopupPrefab = Player.Prefab(HelpPath);

        GameObject background = Scenes.Image("PopupBackground", popupMaster, 0.8f);
        background.AddComponent<PopupBackground>();
        // At zero scale the background is invisible until something scales it up.
        background.transform.localScale = Vector3.zero;
        // The dismiss button's hidden position is 1000 units above, and unlike the story panel it
        // does not hide on start.
        Movable("DismissButton", popupMaster, new Vector2(0f, 1000f), false, typeof(Image), typeof(DismissButton));
        // In Unity UI later siblings draw over earlier ones, so moving PopupMaster to the end puts
        // the background and dismiss button above the story panel and the overlay's other
        // children.
        popupMaster.SetAsLastSibling();

        overlay.pauseMenuPrefab = Player.Prefab(PauseMenuPath);
        overlay.gameMapPrefab = Player.Prefab(GameMapPath);
        overlay.endGamePrefab = Player.Prefab(EndGamePath);
    }

    static GameObject PauseMenu()
    {
        GameObject root = Scenes.UI("PauseMenu", null, typeof(UIPauseMenu));
        var pause = root.GetComponent<UIPauseMenu>();
        pause.panel = (RectTransform)Scenes.Image("Panel", root.transform, 1f).transform;
        pause.uiImageGlow = Scenes.Image("Glow", pause.panel, 1f).GetComponent<Image>();
        pause.titleRect = (RectTransform)Label("Title", pause.panel, "PAUSED").transform;
        pause.uiButtonResume = Button<UIButton>("ResumeButton", pause.panel);
        pause.uiButtonRestart = Button<UIButton>("RestartButton", pause.panel);
        pause.uiButtonCheckpoint = Button<UIButton>("CheckpointButton", pause.panel);
        pause.uiButtonQuit = Button<UIButton>("QuitButton", pause.panel);
        // buttonRects holds the four button transforms in on-screen order: resume, restart,
        // checkpoint, quit.
        pause.buttonRects = new[] { pause.uiButtonResume, pause.uiButtonRestart, pause.uiButtonCheckpoint, pause.uiButtonQuit }.Select(b => (RectTransform)b.transform).ToArray();
        return root;
    }

    // The pins sit on the map area from its lower left corner, in the area's units (169 cells a side).
    static GameObject GameMap()
    {
        GameObject root = Scenes.UI("GameMap", null, typeof(UIPopupGameMap));
        var map = root.GetComponent<UIPopupGameMap>();
        map.panel = (RectTransform)Scenes.Image("Panel", root.transform, 1f).transform;
        map.uiImageGlow = Scenes.Image("Glow", map.panel, 1f).GetComponent<Image>();
        map.titleRect = (RectTransform)Label("Title", map.panel, "MAP").transform;
        // The map area is 507 units square, and 507 = 3 × 169, so one cell spans 3 units.
        map.mapArea = (RectTransform)Box("MapArea", map.panel, 0f, 0f, 507f, 507f, typeof(RawImage)).transform;
        map.uiMapRenderer = map.mapArea.GetComponent<RawImage>();
        RectTransform Pin(string name)
        {
            var pin = (RectTransform)Box(name, map.mapArea, 0f, 0f, 30f, 30f, typeof(Image)).transform;
            // Setting both anchors to (0, 0) overrides Box's centre anchors, so each pin's
            // anchoredPosition is measured from the map area's lower left corner.
            pin.anchorMin = pin.anchorMax = Vector2.zero;
            return pin;
        }
        map.endFlagPulse = Pin("EndFlagPulse");
        map.currentPosition = Pin("HeroPin");
        map.endFlag = Pin("EndFlag");
        map.uiButtonQuit = Button<UIButton>("CloseMapButton", map.panel);
        // The map has a single button rect, the close button.
        map.buttonRects = new[] { (RectTransform)map.uiButtonQuit.transform };
        return root;
    }

    // Two panels: the level's result (replay, back, see the unlocks or the no-content note), then the unlocks page with the
    // boards that the theme's auto-skins fill, hidden above until "see unlocked" slides it down.
    static GameObject EndGame()
    {
        GameObject root = Scenes.UI("EndGame", null, typeof(UIPopupEndGame));
        var end = root.GetComponent<UIPopupEndGame>();
        end.menuPanels = new List<UIMenuPanel>();
        // The result panel is shown first; the unlocks panel is created hidden at zero scale.
        GameObject result = Panel("ResultPanel", root.transform, end, false);
        end.levelAndSide = Label("LevelAndSide", result.transform, "");
        end.localeUnlocked = Label("Locale", result.transform, "");
        end.levelPlanet = Scenes.Image("Planet", result.transform, 1f).GetComponent<Image>();
        end.coinImage = Scenes.Image("Coin", result.transform, 1f).GetComponent<Image>();
        end.coinStats = Label("Coins", result.transform, "");
        end.seeUnlockedAssetsButton = Button<UIButton>("SeeUnlockedButton", result.transform);
        end.noContentPanel = Scenes.UI("NoContent", result.transform);
        end.replayButtonA = Button<UIButton>("ReplayButton", result.transform);
        end.backToMainButtonA = Button<UIButton>("BackButton", result.transform);

        GameObject unlocks = Panel("UnlockPanel", root.transform, end, true);
        // Each board is a RawImage with a UIBoard on the unlocks panel.
        UIBoard Board(string name) => Scenes.UI(name, unlocks.transform, typeof(RawImage), typeof(UIBoard)).GetComponent<UIBoard>();
        (end.uiBoardWhiteC3, end.uiBoardGreenC2, end.uiBoardPurpleH2) = (Board("BoardWhiteC3"), Board("BoardGreenC2"), Board("BoardPurpleH2"));
        (end.uiBoardGreenA1, end.uiBoardGreenB1, end.uiBoardGreenC1) = (Board("BoardGreenA1"), Board("BoardGreenB1"), Board("BoardGreenC1"));
        (end.uiBoardRedD1, end.uiBoardRedE1, end.uiBoardRedF1) = (Board("BoardRedD1"), Board("BoardRedE1"), Board("BoardRedF1"));
        (end.uiBoardGreenG1, end.uiBoardGreenH1, end.uiBoardGreenI1) = (Board("BoardGreenG1"), Board("BoardGreenH1"), Board("BoardGreenI1"));
        end.animator = Scenes.UI("Confetti", unlocks.transform, typeof(Animator)).GetComponent<Animator>();
        end.replayButtonB = Button<UIButton>("ReplayButton2", unlocks.transform);
        end.backToMainButtonB = Button<UIButton>("BackButton2", unlocks.transform);
        // This object has no parent, so it is not part of the EndGame hierarchy.
        end.heroUnlock = Scenes.UI("HeroUnlock", null, typeof(Image), typeof(Animator));

        (end.jabbasPalacePlanet, end.mosEisleyPlanet, end.hothPlanet, end.endorPlanet, end.deathStarPlanet) =
            (Art("jabbasPalacePlanet"), Art("mosEisleyPlanet"), Art("hothPlanet"), Art("endorPlanet"), Art("deathStarPlanet"));
        (end.lightSideCoin, end.darkSideCoin) = (Art("lightSideCoin"), Art("darkSideCoin"));
        // Two separate AudioSources on the root hold the intro clip and the loop clip.
        end.endGameIntro = root.AddComponent<AudioSource>();
        end.endGameIntro.clip = Clip("EndGameIntro", 3);
        end.endGameLoop = root.AddComponent<AudioSource>();
        end.endGameLoop.clip = Clip("EndGameLoop", 30);
        return root;
    }

    // Main panel (volumes, credits, reset story progress with its yes/no bubble, version) and the credits panel below it.
    static GameObject Settings()
    {
        GameObject root = Scenes.UI("Settings", null, typeof(UIPopupSettings));
        var settings = root.GetComponent<UIPopupSettings>();
        settings.menuPanels = new List<UIMenuPanel>();
        // The settings panel is shown first; the credits panel below it is created hidden.
        GameObject main = Panel("SettingsPanel", root.transform, settings, false);
        settings.musicSlider = Scenes.UI("MusicSlider", main.transform, typeof(Slider)).GetComponent<Slider>();
        settings.sfxSlider = Scenes.UI("SFXSlider", main.transform, typeof(Slider)).GetComponent<Slider>();
        settings.creditsButton = Button<UIButton>("CreditsButton", main.transform);
        // The reset button is a HelpButton, which is the type that carries the helpBubble field.
        settings.resetMissionsButton = Button<HelpButton>("ResetMissionsButton", main.transform);
        GameObject bubble = Scenes.Image("ResetBubble", settings.resetMissionsButton.transform, 1f);
        // An x scale of 0 collapses the bubble to no width. Its question and yes/no buttons are
        // children, so they are collapsed with it.
        bubble.transform.localScale = new Vector3(0f, 1f, 1f);
        settings.resetMissionsButton.helpBubble = bubble;
        Label("Question", bubble.transform, "Reset all story progress?");
        settings.yesResetMissions = Button<UIButton>("YesResetButton", bubble.transform);
        settings.noResetMissions = Button<UIButton>("NoResetButton", bubble.transform);
        settings.uiTextVersion = Label("Version", main.transform, "");
        // The credits panel is added last and created hidden.
        Label("Credits", Panel("CreditsPanel", root.transform, settings, true).transform, "Credits");
        return root;
    }

    static GameObject Help()
    {
        GameObject root = Scenes.UI("Help", null, typeof(UIPopupHelp));
        var help = root.GetComponent<UIPopupHelp>();
        help.menuPanels = new List<UIMenuPanel>();
        // Help has a single visible panel holding one label.
        Label("HelpText", Panel("HelpPanel", root.transform, help, false).transform, "Help");
        return root;
    }

    // A popup's menu panel (a UIMenuPanel or the type given); a later panel waits hidden (zero scale) until the popup activates it.
    public static GameObject Panel(string name, Transform parent, UIPopupMenu popup, bool hidden, Type type = null)
    {
        // Every panel parks 1000 units above and does not hide on start. A custom type must be or
        // derive from UIMenuPanel, because the controller is set through
        // GetComponent<UIMenuPanel>.
        GameObject panel = Movable(name, parent, new Vector2(0f, 1000f), false, typeof(Image), type ?? typeof(UIMenuPanel));
        panel.GetComponent<UIMenuPanel>().controller = popup;
        if (hidden) panel.transform.localScale = Vector3.zero;
        return panel;
    }

    static GameObject Movable(string name, Transform parent, Vector2 hidden, bool hideOnStart, params Type[] components)
    {
        // UIMovable is put first in the component list, ahead of the caller's types.
        GameObject go = Scenes.UI(name, parent, components.Prepend(typeof(UIMovable)).ToArray());
        var movable = go.GetComponent<UIMovable>();
        movable.hiddenPosition = hidden;
        movable.hideOnStart = hideOnStart;
        return go;
    }

    /// <summary>
    /// A button is an image object with the given button component added.
    /// </summary>
    public static T Button<T>(string name, Transform parent) where T : UIButton => Scenes.Image(name, parent, 1f).AddComponent<T>();

    public static TextMeshProUGUI Label(string name, Transform parent, string text)
    {
        var label = Scenes.UI(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    // A UI object of a size, centred on its parent's centre plus (x, y).
    public static GameObject Box(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
    {
        GameObject go = Scenes.UI(name, parent, components);
        var rt = (RectTransform)go.transform;
        // With both anchors at the centre, sizeDelta is the box's full size and anchoredPosition
        // is its offset from the parent's centre.
        rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = new Vector2(width, height);
        rt.anchoredPosition = new Vector2(x, y);
        return go;
    }
}

// The home menu's animation clips' alpha: their events fade the menu, which takes touches only while shown.
[RequireComponent(typeof(CanvasGroup))]
public class HomeMenuFade : MonoBehaviour
{
    /// <summary>
    /// At alpha 0 the menu lets touches through; any alpha above 0, such as 0.5, makes it block
    /// them.
    /// </summary>
    void Fade(float alpha)
    {
        var group = GetComponent<CanvasGroup>();
        group.alpha = alpha;
        group.blocksRaycasts = alpha > 0f;
    }
}
