/*
 * Runs the pause menu. Awake subscribes the four button handlers and shrinks the panel to zero
 * scale at the screen center, and Init tweens it to full size. Restart and checkpoint reload the
 * game through the gameplay controller, and quit leaves for the builder's map mode or the previous
 * scene. Every handler except resume removes all listeners first, so the menu answers only one
 * leaving action. Escape also runs quit.
 */
using UnityEngine;
using DG.Tweening;
using GarvaRio;

public class UIPauseMenu : MonoBehaviour 
{
	[HideInInspector]
	public RectTransform rect;
	
    [Header("Animated Elements")]
	public RectTransform panel;
	public RectTransform titleRect;
    public UnityEngine.UI.Image uiImageGlow;

	public RectTransform[] buttonRects;

    [Header("Buttons")]
	public UIButton uiButtonResume;
	public UIButton uiButtonRestart;
	public UIButton uiButtonCheckpoint;
	public UIButton uiButtonQuit;

	void Awake()
	{
		rect = transform as RectTransform;
		AddListeners();
		reset();
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			handleQuit();
		}
	}

	void OnDestroy()
	{
		RemoveListeners();
	}

	// LISTENERS
	void AddListeners()
	{
		uiButtonResume.OnClick += handleResume;
		uiButtonRestart.OnClick += handleRestart;
		uiButtonCheckpoint.OnClick += handleCheckpoint;
		uiButtonQuit.OnClick += handleQuit;
	}

	void RemoveListeners()
	{
		uiButtonResume.OnClick -= handleResume;
		uiButtonRestart.OnClick -= handleRestart;
		uiButtonCheckpoint.OnClick -= handleCheckpoint;
		uiButtonQuit.OnClick -= handleQuit;
	}

	// PUBLIC
	public void DestroyMe()
	{
		// Destroys the menu after a 0.05-second delay; OnDestroy then removes the listeners.
		Destroy(gameObject, 0.05f);
	}

	// PRIVATE
	void reset()
	{
		//ensure the pauseMenu returns to the center of the screen each time it is spawned
		rect.localScale=Vector3.zero;
        rect.anchoredPosition = Vector2.zero;
	}

	public void Init()
	{
		// Grows the menu from the zero scale set in reset to 1 over 0.2 seconds.
		rect.DOScale(1, 0.2f).SetEase(Ease.InExpo).Play();
	}

	void handleResume()
	{
		GameDepsController.Instance.gameplayController.UnPauseGame();
	}

	void handleRestart()
	{
		RemoveListeners();
		// Saves inventory and map state before restarting, as reaching a checkpoint does.
		GameplayController.Instance.player.inventory.Save();
		GameplayController.Instance.SaveMapState();

		GameDepsController.Instance.gameplayController.UnPauseGame();
		GameDepsController.Instance.gameplayController.RestartCurrentGame();
	}

	void handleCheckpoint()
	{
		RemoveListeners();

		GameplayController controller = GameDepsController.Instance.gameplayController;
		// A zero lastCheckpoint counts as no checkpoint reached, so the game restarts from the
		// beginning instead.
		if(controller.lastCheckpoint != Vector2.zero)
		{
			controller.RestartCurrentGameAtCheckPoint();
		}
		else
		{
			controller.RestartCurrentGame();
		}
		GameDepsController.Instance.gameplayController.UnPauseGame();
		
	}

	void handleQuit()
	{
		RemoveListeners();

        var game = GameplayController.Instance.currentGame;

        // Only games that are not story games have their stored progress reset on quit.
        if(!game.isStoryGame)
        {
            PrefsManager.Instance.ResetGame(game.id);
        }

        switch(SceneController.CurrentScene)
        {
            case SceneName.GameBuilder:
                GameBuilder.BuildStateController.Instance.SwitchMode(GameBuilder.BuildStateController.Instance.mapMode);
                break;
            
            case SceneName.Gameplay:
            if(game.isStoryGame)
            {
                // A story game reports a quit event with its start time and completion ratio
                // before the scene changes.
                CustomAnalytics.ReportStoryGameEnded(CustomAnalytics.Event.StoryMissionQuit, GameplayController.Instance.currentGame, GameplayController.Instance.timeStarted, GameplayController.Instance.CompletionRatio());
            }

			ClashCanvas.Instance.ClashToScene(SceneController.PreviousScene);
			break;
        }

		// Runs after the switch in every scene, including scenes the switch does not handle, so
		// the game is always unpaused and the sound cache cleared.
		GameDepsController.Instance.gameplayController.UnPauseGame();
		SoundCache.Instance.ClearCache();
	}
}
