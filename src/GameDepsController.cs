/*
 * Lazily created hub for gameplay systems that survives scene loads. The first Instance access
 * instantiates the "Gameplay" resource prefab. Its Awake caches the sibling pools and controllers
 * that the RequireComponent attributes guarantee, takes the follow and shake components from the
 * wired camera, builds the map texture and initialises GameplayController with the streaming
 * controller. Other code then reaches the HUD, camera, background and current game through thin
 * wrapper methods.
 */
using UnityEngine;
using GarvaRio;
using ObberioVoxels;

[RequireComponent(typeof(MeshCache))]
[RequireComponent(typeof(LevelBackgroundPool))]
[RequireComponent(typeof(TilePool))]
[RequireComponent(typeof(GameplayController))]
[RequireComponent(typeof(SpeechBubblePool))]
[RequireComponent(typeof(SpeechIndicatorPool))]
[RequireComponent(typeof(GameplayPool))]
[RequireComponent(typeof(EnemyControllerPool))]
public class GameDepsController : MonoBehaviour {
	private static GameDepsController _Instance;
	public static GameDepsController Instance {
		get {
			if (_Instance == null) {
                // Awake runs inside Instantiate, so the fields are already filled when
                // GetComponent returns, provided InitComplete was still false.
                GameObject go = Instantiate(Resources.Load("Gameplay")) as GameObject;
				go.name = "Gameplay";
				_Instance = go.GetComponent<GameDepsController>();
			}
			return _Instance;
		}
	}

    /// <summary>
    /// This is static and is never reset here, so the wiring in Awake happens once; any later
    /// GameDepsController's Awake returns at once.
    /// </summary>
    public static bool InitComplete = false;

    [HideInInspector]
    public SmoothFollow smoothFollow;
    [HideInInspector]
    public MeshCache meshCache;
    [HideInInspector]
    public LevelBackgroundPool levelBackgroundPool;
    [HideInInspector]
    public TilePool tilePool;
    [HideInInspector]
    public GameplayController gameplayController;
    [HideInInspector]
    public SpeechBubblePool speechBubblePool;
    [HideInInspector]
    public SpeechIndicatorPool speechIndicatorPool;
    [HideInInspector]
    public GameplayPool gameplayPool;
    [HideInInspector]
    public EnemyControllerPool enemyControllerPool;

    [HideInInspector]
    public Transform gameCameraTransform;
    [HideInInspector]
    public Texture2D gameplayMapTexture;

    // Wiring Dependencies
    [Header("Wire Deps")]
    public Camera gameplayCamera;
    
    public GameBackgroundController gameBackground;
    public GameplayStreaming streamingController;
    
    private PerlinShake _shake;

	void Awake () {
        if (InitComplete) {
            return;
        }

		// Keeps the hub and its pools alive across scene loads.
		DontDestroyOnLoad(gameObject);

        // smoothFollow and _shake come from the wired camera, so gameplayCamera must be assigned
        // in the prefab.
        smoothFollow = gameplayCamera.GetComponent<SmoothFollow>();
        meshCache = GetComponent<MeshCache>();
        levelBackgroundPool = GetComponent<LevelBackgroundPool>();
        tilePool = GetComponent<TilePool>();
        gameplayController = GetComponent<GameplayController>();
        speechBubblePool = GetComponent<SpeechBubblePool>();
        speechIndicatorPool = GetComponent<SpeechIndicatorPool>();
        gameplayPool = GetComponent<GameplayPool>();
        enemyControllerPool = GetComponent<EnemyControllerPool>();
        _shake = gameplayCamera.GetComponent<PerlinShake>();

        gameCameraTransform = gameplayCamera.transform;
        // A 169x169 alpha-only texture with point filtering and clamped edges; GetCurrentGameMap
        // reuses it and redraws it on each call.
        gameplayMapTexture = new Texture2D(169, 169, TextureFormat.Alpha8, false);
        gameplayMapTexture.filterMode = FilterMode.Point;
        gameplayMapTexture.wrapMode = TextureWrapMode.Clamp;
        InitComplete = true;
        GameplayControllerInit();
	}
    
    public void GameplayControllerInit() {
        gameplayController.Init(streamingController);
    }

    public void SetUICamera(Camera camera) {
        gameplayController.hud.canvas.worldCamera = camera;
        gameplayController.hud.inputController.SetCamera(camera);
    }

    public void SetBackgroundForGame(Game game, Material material = null) {
        // Games without background colours leave the background as it is.
        if (game.gameBackground == null || game.gameBackground.colors == null) {
            return;
        }
        if (material != null) {
            gameBackground.uiBackground.Init(game.gameBackground.colors, material);
        }
        else {
            gameBackground.uiBackground.Init(game.gameBackground.colors);
        }
        gameBackground.Activate();
    }

    public void DisableHudElements() {
        gameplayController.hud.DisableElements();
    }

    public void EnableHudElements() {
        // Of the HUD methods, only this one checks that gameplayController exists; the others rely
        // on Awake having run.
        if (gameplayController) {
            gameplayController.hud.EnableElements();
        }
    }

    public void DisableVirtualControls() {
        gameplayController.hud.DisableVirtualControls();
    }

    public void EnableVirtualControls() {
        gameplayController.hud.EnableVirtualControls();
    }

    public void ToggleTalkButton(ActiveState state) {
        gameplayController.hud.ToggleTalkState(state);
    }

    public void ToggleSmoothFollow(ActiveState state) {
        // Any state other than ON disables following.
        smoothFollow.enabled = state == ActiveState.ON;
    }

    public void SetSmoothFollowOffset(Vector3 offset) {
        smoothFollow.cameraOffset = offset;
    }

    public Texture2D GetCurrentGameMap() {
        Game game = gameplayController.currentGame;
        // Redraws the shared texture for the current game and returns that same object, so a
        // caller holding an earlier result sees it change.
        TextureUtils.SetWireframeForGameplayMap(game, gameplayMapTexture);
        return gameplayMapTexture;
    }

    public Game GetCurrentGame() {
        return gameplayController.currentGame;
    }

    public WorldLocation GetCurrentHeroPosition() {
        // Pairs the player's current room with the fixed grid cell (6, 6) rather than the player's
        // real cell; GetCurrentHeroPositionAbsolute derives the exact location from the player's
        // transform instead.
        WorldLocation location = new WorldLocation(gameplayController.GetCurrentRoomFromPlayer(), new GridLocation(6, 6));
        return location;
    }

    public WorldLocation GetCurrentHeroPositionAbsolute() {
        WorldLocation location = gameplayController.player.GetWorldLocationFromTransformPosition();
        return location;
    }
    
    public WorldLocation GetEndFlagPosition() {
        return gameplayController.currentGame.gameEndFlag;
    }

    public void ShakeCamera() {
        _shake.PlayShake();
    }
}
