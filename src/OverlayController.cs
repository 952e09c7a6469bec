using GameBuilder;
using GarvaRio;
using UnityEngine;

/// <summary>
/// The persistent overlay canvas: scenes hand it their UI camera and spawn overlay prefabs under it.
/// </summary>
public class OverlayController : MonoBehaviour
{
    public static OverlayController Instance;

    public Canvas canvas;
    /// <summary>
    /// The dimmer that is on while a popup is up.
    /// </summary>
    public UIOverlay ui;
    /// <summary>
    /// The story text panel, always in the overlay and moved in and out of view.
    /// </summary>
    public StoryBlockPanel storyPanel;
    /// <summary>
    /// The pause menu while the game is paused (or the hero is dead), else null.
    /// </summary>
    public UIPauseMenu pauseMenu;

    public GameObject pauseMenuPrefab;
    public GameObject gameMapPrefab;
    public GameObject endGamePrefab;
    /// <summary>
    /// The on-screen keyboard, made from keyboardPrefab at Awake and kept hidden until opened.
    /// </summary>
    public KeyboardController keyboard;
    public GameObject keyboardPrefab;
    private UIPopupGameMap _gameMap;

    void Awake()
    {
        // On the persistent prefab, which keeps itself across scenes and destroys a duplicate.
        if (Instance != null)
            return;
        Instance = this;
        if (keyboardPrefab != null)
        {
            keyboard = InstantiatePrefab(keyboardPrefab).GetComponent<KeyboardController>();
            keyboard.gameObject.SetActive(false);
        }
    }

    public void SetUICamera(Camera uiCamera)
    {
        canvas.worldCamera = uiCamera;
    }

    public GameObject InstantiatePrefab(GameObject prefab)
    {
        return Instantiate(prefab, transform);
    }

    public void TogglePauseMenu(ActiveState state)
    {
        if (pauseMenu != null)
            pauseMenu.DestroyMe();
        pauseMenu = null;
        if (state == ActiveState.ON)
        {
            pauseMenu = InstantiatePrefab(pauseMenuPrefab).GetComponent<UIPauseMenu>();
            pauseMenu.Init();
        }
    }

    public KeyboardController ToggleKeyboard(ActiveState state)
    {
        keyboard.gameObject.SetActive(state == ActiveState.ON);
        return keyboard;
    }

    public void ToggleGameplayMap(ActiveState state)
    {
        if (_gameMap != null)
            _gameMap.DestroyMe();
        _gameMap = null;
        if (state == ActiveState.ON)
        {
            _gameMap = InstantiatePrefab(gameMapPrefab).GetComponent<UIPopupGameMap>();
            _gameMap.Init();
        }
    }

    public void ToggleStoryPanel(ActiveState state, StoryTile tile = null)
    {
        if (state == ActiveState.ON)
            storyPanel.Init(tile);
        storyPanel.ToggleState(state);
    }

    /// <summary>
    /// The level end popup; Locale.None and CharacterOption.Luke mean nothing was unlocked. In the
    /// builder's play-test it goes back to the builder's map mode.
    /// </summary>
    public void ShowEndGameSequence(Locale locale, CharacterOption hero, BuildStateController controller = null, Mode mapMode = null)
    {
        var popup = InstantiatePrefab(endGamePrefab).GetComponent<UIPopupEndGame>();
        popup.unlockedLocale = locale;
        popup.unlockedHero = hero;
        popup.buildStateController = controller;
        popup.mapMode = mapMode;
    }
}
