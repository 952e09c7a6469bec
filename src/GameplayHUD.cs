/*
 * Drives the in-game HUD: button presses become pause and map requests on the gameplay controller,
 * and the health display follows events from the player's current movement component. The gameplay
 * controller calls SelectCharacter and the counter setups after each spawn, so they depend on
 * GameplayController.Instance.player already being set. Elements are hidden and shown by scaling
 * to zero and back to a stored scale, and the talk button slides on a tween.
 */
using UnityEngine;
using GarvaRio;
using TMPro;
using DG.Tweening;

/// <summary>
/// Pairs a HUD rect with the scale that EnableElements restores after DisableElements zeroes it.
/// </summary>
[System.Serializable]
public struct HudElement {
    public RectTransform rect;
    public Vector3 visibleScale;

    public HudElement (RectTransform rect, Vector3 initialSize) {
        this.rect = rect;
        this.visibleScale = initialSize;
    }
}

public class GameplayHUD : MonoBehaviour {

    [Header("Wire deps")]
    public UIPlayerHealth uiPlayerHealth;
    public UICoinCounter uiCoinCounter;
    public UIBombCounter uiBombCounter;
    public UIKeyCounter uiKeyCounter;
    public UIButton uiButtonPause;
    public UIButton uiButtonMap;
    public Canvas canvas;

    public GameplayInput inputController;
    public RectTransform talkButtonTransform;
    Tweener _talkTweener;

    public HudElement[] hudElements;

	void Start () {
        // OnDestroy removes these handlers with new delegates of the same methods, which match the
        // ones added here.
        uiButtonPause.OnClick += new UIButton.HandleClick(handlePause);
        uiButtonMap.OnClick += new UIButton.HandleClick(handleMapPress);
	}

    void OnDestroy () {
        uiButtonPause.OnClick -= new UIButton.HandleClick(handlePause);
        uiButtonMap.OnClick -= new UIButton.HandleClick(handleMapPress);
    }

    public void ToggleTalkState (ActiveState state) {
        // The running slide is killed first so a new toggle never competes with it; ON moves to x
        // = -98 and OFF back to x = 0, keeping y, over 0.2 seconds.
        _talkTweener.Kill();

        switch (state) {
            case ActiveState.ON : {
                _talkTweener = talkButtonTransform.DOAnchorPos(new Vector2(-98, talkButtonTransform.anchoredPosition.y), 0.2f).Play();
                break;
            }
            case ActiveState.OFF : {
                _talkTweener = talkButtonTransform.DOAnchorPos(new Vector2(0, talkButtonTransform.anchoredPosition.y), 0.2f).Play();
                break;
            }
        }
    }

    /// <summary>
    /// Handlers come off the current movement component before the swap and go onto whichever one
    /// playerMovement refers to after it, so a repeated call never subscribes twice.
    /// </summary>
    public void SelectCharacter (CharacterOption character) {
        // Clears held input so nothing carries over to the new character.
        GameplayInput.Instance.Reset();

        var player = GameplayController.Instance.player;
        player.swapController.playerMovement.onPlayerHealthChanged -= UpdateHealthDisplay;
        player.swapController.playerMovement.onPlayerDeath -= HandlePlayerDeath;

        player.swapController.SwapCharacter(character, GameplayController.Instance.currentGame.locale);

        player.swapController.playerMovement.onPlayerHealthChanged += UpdateHealthDisplay;
        player.swapController.playerMovement.onPlayerDeath += HandlePlayerDeath;

        ResetHealthDisplay();
    }

    public void ResetHealthDisplay () {
        uiPlayerHealth.Reset(GameplayController.Instance.player.swapController.playerMovement.attributes.health);
    }

    public void SetupCoinCounter (Game game) {
        uiCoinCounter.Init(game, GameplayController.Instance.player.inventory);
    }

    public void SetupBombCounter (Game game) {
        uiBombCounter.Init(game, GameplayController.Instance.player.inventory);
    }

    public void SetupKeyCounter (Game game) {
        uiKeyCounter.Init(game, GameplayController.Instance.player.inventory);
    }

    public void UpdateHealthDisplay (int changeAmount) {
        if (changeAmount > 0) {
            uiPlayerHealth.Decrement(changeAmount);
        } else {
            uiPlayerHealth.Increment(Mathf.Abs(changeAmount));
        }       
    }

    public void DisableVirtualControls () {
        // Scaling to zero hides the controls while keeping them in the hierarchy; the talk button
        // is slid back as well.
        inputController.transform.localScale = Vector3.zero;
        ToggleTalkState(GarvaRio.ActiveState.OFF);
    }

    public void EnableVirtualControls () {
        inputController.transform.localScale = Vector3.one;
    }

    public void DisableElements () {
        foreach (var element in hudElements) {
            element.rect.localScale = Vector3.zero;
        }
    }

    public void EnableElements () {
        foreach (var element in hudElements) {
            element.rect.localScale = element.visibleScale;
        }
    }

    /// <summary>
    /// Unsubscribes first so that later health events no longer update the display, then reuses the
    /// pause menu as a defeat screen with its resume button scaled to zero.
    /// </summary>
    void HandlePlayerDeath () {
        var player = GameplayController.Instance.player;
        
        player.swapController.playerMovement.onPlayerHealthChanged -= UpdateHealthDisplay;
        player.swapController.playerMovement.onPlayerDeath -= HandlePlayerDeath;

        OverlayController.Instance.TogglePauseMenu(ActiveState.ON);
        OverlayController.Instance.pauseMenu.titleRect.GetComponent<TextMeshProUGUI>().text = "YOU LOSE!";
        OverlayController.Instance.pauseMenu.uiButtonResume.transform.localScale = Vector3.zero;

        CustomAnalytics.ReportPlayerDeath(GameplayController.Instance.currentGame, GameplayController.Instance.timeStarted, GameplayController.Instance.CompletionRatio());

        SoundCache.Instance.ClearCache();
    }

    /// <summary>
    /// Presses are ignored once the game has ended, which both NukeGameplay and EndCurrentGame
    /// mark.
    /// </summary>
    private void handlePause () {
		if (!GameDepsController.Instance.gameplayController.gameEnded) {
			GameDepsController.Instance.gameplayController.PauseGame();
		}
    }

    private void handleMapPress () {
		if (!GameDepsController.Instance.gameplayController.gameEnded) {
            GameDepsController.Instance.gameplayController.ShowMap();
		}
    }
}
