/*
 * Runs one play session of a tile-based game. It loads a game's tile data into the streaming
 * controller, spawns the player prefab under the world wrapper, wires the camera follow and the
 * HUD to that player, and tears everything down again. A single instance is kept in the static
 * Instance, and other code reaches the player, the current game and the end state through it. Init
 * must run before any call that uses the streaming controller, since that is the only place it is
 * assigned, and LoadGame sets currentGame, which spawning, saving and ending all read. Play time
 * is paused and resumed through a shared static time scale, and saved progress (checkpoint, map
 * state, unlocks) goes through PrefsManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GarvaRio;
using ObberioVoxels;
using GameBuilder;
using DG.Tweening;
using TMPro;

public class GameplayController : MonoBehaviour {

    public enum ToggleState {
        On,
        Off
    }
    public enum Type {
        Standalone,
        Editor
    }
    /// <summary>
    /// A key's state in the map state.
    /// </summary>
    public enum KeyStates : byte {
        Off,
        On
    }

    /// <summary>
    /// Set in Awake by the first instance; any later instance removes its own component.
    /// </summary>
    public static GameplayController Instance;
    /// <summary>
    /// Objects registered here are destroyed by NukeGameplay when play is switched off; null
    /// entries, such as ones already destroyed, are skipped.
    /// </summary>
    public static List <GameObject> PersistentRuntimeObjects = new List<GameObject> ();
    public Transform hudContainer;
    public Transform checkpointMessageTransform;
    public Transform worldWrapperTransform;
    public GameplayHUD hud;

    [SerializeField]
    GameObject _playerPrefab;
    public PlayerController player { get; private set; }

    public GarvaRio.Game currentGame;
    GameplayStreaming _streamingController;
    public Camera gameplayCamera;
    public CameraController cameraController;
    Transform _gameplayCameraTransform;

    /// <summary>
    /// Shared holder for the level image that SaveGame fills and uploads; only its png and Key are
    /// set there.
    /// </summary>
    static SVMPNGBucketItem _CurrentGameOnS3;
	public bool playerExists { get { return player != null; } }
	public bool gameEnded { get; private set;} 
    public DateTime timeStarted;
    /// <summary>
    /// Read as the spawn point on restarts and when a story game is switched on; the value
    /// Vector2.zero counts as no checkpoint in ToggleGameplay.
    /// </summary>
    public Vector2 lastCheckpoint { get; internal set; }
    /// <summary>
    /// Last map-state text read from or written to PrefsManager.Instance.currentMapState.
    /// </summary>
    string _mapStateJson;

    // Mapping colors to tile types
    public static Dictionary<ColorRGB, TileType> ColorMappings = new Dictionary<ColorRGB, TileType> {

        { new ColorRGB(255, 0, 0), TileType.PlayerStart},

		{ new ColorRGB(255, 150, 90), TileType.BrickMedium},
		{ new ColorRGB(255, 150, 100), TileType.BrickLight},

		{ new ColorRGB(160, 100, 40), TileType.StoneMedium},
		{ new ColorRGB(160, 100, 50), TileType.StoneLight},
		{ new ColorRGB(160, 100, 60), TileType.StoneDark},
		{ new ColorRGB(160, 100, 70), TileType.StoneLight2},

		{ new ColorRGB(255, 150, 50), TileType.DirtMedium},
		{ new ColorRGB(255, 255, 50), TileType.Gold},
		{ new ColorRGB(0, 255, 0), TileType.Grass},
		{ new ColorRGB(100, 255, 255), TileType.Water},

		{ new ColorRGB(100, 50, 100), TileType.VolcanicRockMedium},
		{ new ColorRGB(100, 50, 125), TileType.VolcanicRockLight},
		{ new ColorRGB(100, 50, 155), TileType.VolcanicRockDark},

		{ new ColorRGB(255, 0, 200), TileType.CopperMedium},
		{ new ColorRGB(255, 0, 220), TileType.CopperLight},
		{ new ColorRGB(255, 0, 240), TileType.CopperDark},
		{ new ColorRGB(255, 0, 255), TileType.CopperDarkest},

		{ new ColorRGB(100, 100, 100), TileType.MetalMedium},
		{ new ColorRGB(150, 150, 150), TileType.MetalDark},
		{ new ColorRGB(200, 200, 200), TileType.MetalLight},
	};

    /// <summary>
    /// Inverse of ColorMappings, built in Awake with alpha 255, plus TileType.Empty as transparent;
    /// SaveGame uses it to turn tiles back into pixels.
    /// </summary>
    Dictionary<TileType, Color32> _reverseColorMappings;
	/// <summary>
	/// Static, so the last on/off scale is shared by every instance; SetTimeScale leaves it
	/// unchanged for any state other than ON or OFF.
	/// </summary>
	static float _TimeScale;
    [System.NonSerialized] public bool isTestMode = false;
    [HideInInspector] public BuildStateController buildStateController;
    [HideInInspector] public Mode mapMode;

    void Awake() {
        // A second instance removes only this component, not its game object, and returns before
        // touching the mappings or the time scale.
        if (Instance != null && Instance != this) {
            Debug.LogWarning("Instance already exists. Destroying duplicate component.");
            Destroy(this);
            return;
        } else {
            Instance = this;
        }

        _reverseColorMappings = new Dictionary<TileType, Color32>();
        // Each tile type appears once in ColorMappings, so no colour overwrites another here; if
        // one did, the later entry would win.
        foreach (var mapping in ColorMappings) {
            ColorRGB color = mapping.Key;
            _reverseColorMappings[mapping.Value] = new Color32(color.r, color.g, color.b, 255);
        }
        _reverseColorMappings[TileType.Empty] = Color.clear;
        _gameplayCameraTransform = gameplayCamera.transform;

        // Starting a controller sets the global Time.timeScale to 1, even if it was left at 0
        // before.
        SetTimeScale(GarvaRio.ActiveState.ON);
		gameEnded = false;
    }

	public void Init (GameplayStreaming streamingController) {
		_streamingController = streamingController;
		_streamingController.Initialize (worldWrapperTransform, _gameplayCameraTransform);
		cameraController = new CameraController (gameplayCamera);
		gameEnded = false;
    }

	public void SetTestMode (BuildStateController controller, Mode mode) {
		isTestMode = true;
        buildStateController = controller;
		mapMode = mode;
	}

	/// <summary>
	/// Turning on shows the world and HUD and returns the new player; turning off tears down the
	/// session, stops all sounds and returns null.
	/// </summary>
	public PlayerController ToggleGameplay (ToggleState state) {

        if (state == ToggleState.On) {

            CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.GamePlayStarted);
            timeStarted = DateTime.Now;

            gameEnded = false;
            worldWrapperTransform.gameObject.SetActive(true);
            hudContainer.gameObject.SetActive(true);

            if (currentGame.isStoryGame) {
                // A story game with a saved checkpoint restores the saved map state before
                // spawning there; a checkpoint of exactly (0, 0) cannot be told apart from none
                // and spawns at the hero start.
                if (lastCheckpoint != Vector2.zero) {
                    _mapStateJson = PrefsManager.Instance.currentMapState;
                    _streamingController.mapState.Load(_mapStateJson);
                    return InstantiatePlayerAtPoint(lastCheckpoint);
                } 
                else {
                    return InstantiatePlayer(currentGame.heroStartPosition);
                }
            } else {
                return InstantiatePlayer(currentGame.heroStartPosition);
            }
        } else {
            NukeGameplay();
            SoundManager.Instance.StopAll(false);
            return null;
        }
	}

    /// <summary>
    /// Hides the world and HUD, clears streamed tiles, destroys registered runtime objects and the
    /// player, and marks the game ended so the pause and map buttons stop responding.
    /// </summary>
    public void NukeGameplay () {
        OverlayController.Instance.storyPanel.uiMovable.Hide();
        gameEnded = true;
        isTestMode = false;
        worldWrapperTransform.gameObject.SetActive(false);
        hudContainer.gameObject.SetActive(false);
        _streamingController.Reset();

        // Only non-story games have their stored progress wiped by id; story progress stays for
        // the next session.
        if (!currentGame.isStoryGame) {
            PrefsManager.Instance.ResetGame(currentGame.id);
        }
        
        foreach (var obj in PersistentRuntimeObjects) {
            if (obj != null) {
                Destroy(obj);
            }
        }
        DestroyPlayer();
		SoundCache.Instance.ClearCache();
    }

	/// <summary>
	/// Reads the world tile grid row by row, with c as the first index, so pixel dataIndex = r *
	/// PIXELS_WIDE_PER_LEVEL + c; for a width of 10, tile [3, 2] lands at index 23.
	/// </summary>
	public void SaveGame (Texture2D destinationTex) {

		Color32 backColor = new Color32(0,0,0,255);
		Color32[] playerTestData = new Color32[Consts.PIXELS_PER_LEVEL];
		int dataIndex = 0;

		for (int r = 0; r < Consts.PIXELS_WIDE_PER_LEVEL; r++) {
			for (int c = 0; c < Consts.PIXELS_WIDE_PER_LEVEL; c++) {
				TileData _tileData = _streamingController.worldTileData[c, r];
				// A tile type with no picture colour (the blocks' own types) is drawn as an empty cell.
				if (_tileData == null || _tileData.type == TileType.Empty || !_reverseColorMappings.TryGetValue(_tileData.type, out playerTestData[dataIndex])) {
					// Also reached when TryGetValue fails, which leaves the slot at its default
					// value, so the black is written here.
					playerTestData[dataIndex] = backColor;
				}
				dataIndex++;
			}
		}

		// The texture's pixel count must match the array length; Apply pushes the pixels to the
		// texture before the upload below reads it.
		destinationTex.SetPixels32(playerTestData);
		destinationTex.Apply();

		_CurrentGameOnS3.png = destinationTex;
		// The image goes up under the current game's title (nothing else names it).
		_CurrentGameOnS3.Key = currentGame.title + ".png";
		_CurrentGameOnS3.ReplaceOnS3();
	}

	/// <summary>
	/// currentGame is set before the cached meshes are dropped and the streaming controller
	/// rebuilds its tile data, so everything afterwards reads the new game.
	/// </summary>
	public void LoadGame (GarvaRio.Game game) {
		currentGame = game;
		MeshCache.DestroyAllMeshes();
		_streamingController.SetWorldTileData(currentGame);
	}

	/// <summary>
	/// Replaces the streamed tiles with the level stored at that grid location, looked up directly
	/// in currentGame.levels.
	/// </summary>
	public void SetNewLevelAtLocation (GarvaRio.GridLocation location) {
		GarvaRio.Level level = currentGame.levels[location];
		_streamingController.SetNewLevelTileData(level);
	}

	public void Reset () {
		_streamingController.Reset();
	}

	/// <summary>
	/// Rebuilds the game, reapplies the saved map state over the fresh tile data and spawns at
	/// lastCheckpoint; the map state is loaded after LoadGame, which replaces the tile data it
	/// applies to.
	/// </summary>
	public void RestartCurrentGameAtCheckPoint () {
		Reset();
		DestroyPlayer();
		LoadGame(currentGame);
		player.inventory.Load();
		_mapStateJson = PrefsManager.Instance.currentMapState;
		_streamingController.mapState.Load(_mapStateJson);
		gameEnded = false;
		InstantiatePlayerAtPoint(lastCheckpoint);
	}

	/// <summary>
	/// Serialises the streaming controller's map state and stores it in prefs, where the restart
	/// methods and ToggleGameplay read it back.
	/// </summary>
	public void SaveMapState () {
		_mapStateJson = _streamingController.mapState.Save();
		PrefsManager.Instance.currentMapState = _mapStateJson;
	}

	public void SetMapState (int stateIdentifier, byte state) {
		_streamingController.SetTileState(stateIdentifier, state);
	}

	/// <summary>
	/// Like the checkpoint restart, but first moves the checkpoint back to the hero start, both in
	/// this field and in prefs.
	/// </summary>
	public void RestartCurrentGame () {
		Reset();
		DestroyPlayer();
		LoadGame(currentGame);
		gameEnded = false;
		lastCheckpoint = PrefsManager.Instance.currentCheckpoint = currentGame.heroStartPosition.ToPosition();
		player.inventory.Load();
		_mapStateJson = PrefsManager.Instance.currentMapState;
		_streamingController.mapState.Load(_mapStateJson);
		InstantiatePlayer(currentGame.heroStartPosition);
	}

	/// <summary>
	/// Collected coins over the game's yellow blocks; 3 of 12 gives 0.25, and a game with no yellow
	/// blocks counts as fully complete.
	/// </summary>
	public float CompletionRatio () {
		if (GetTotalCoinsAmount() <= 0) {
			return 1f;
		}
			
		return (float)GetCollectedCoinsAmount() / GetTotalCoinsAmount();
	}

	public void SetTimeScale (GarvaRio.ActiveState state) {
		_TimeScale = state == GarvaRio.ActiveState.ON ? 1.0f : state == GarvaRio.ActiveState.OFF ? 0.0f : _TimeScale;
		Time.timeScale = _TimeScale;
	}

	/// <summary>
	/// The gameEnded guard makes repeat calls do nothing; time stops before any end screen is
	/// shown.
	/// </summary>
	public void EndCurrentGame () {
		if (gameEnded) {
			return;
		}
		gameEnded = true;

		SetTimeScale(ActiveState.OFF);
		SoundCache.Instance.ClearCache();

		// Story games outside test mode record the mission as complete and may grant unlocks; test
		// mode hands its build controller and mode to the end sequence; other games only report
		// completion.
		if (currentGame.isStoryGame && !isTestMode) {
			CustomAnalytics.ReportStoryGameEnded(CustomAnalytics.Event.StoryMissionCompleted, currentGame, timeStarted, CompletionRatio());
			var unlocks = new Unlocks();
			unlocks.Load(PrefsManager.Instance.unlocks);
			unlocks.CompleteMission(AssetManager.GetMission(currentGame.locale, currentGame.heroChoice), false);

			// Unlocks are granted when the collected coins reach the game's yellow block count;
			// when Unlock returns false, Locale.None or CharacterOption.Luke goes to the end
			// sequence in its place.
			if (player.inventory.Items.Coins >= currentGame.TotalBlocksByColor(BlockColor.Yellow)) {
				Locale localeToUnlock = unlocks.Unlock(currentGame.locale, false) ? currentGame.locale : Locale.None;
				CharacterOption characterToUnlock = unlocks.Unlock(currentGame.heroChoice, false) ? currentGame.heroChoice : CharacterOption.Luke;
				OverlayController.Instance.ShowEndGameSequence(localeToUnlock, characterToUnlock);
			} else {
				OverlayController.Instance.ShowEndGameSequence(Locale.None, CharacterOption.Luke);
			}
			
			// The unlocks are written back to prefs on both coin paths.
			PrefsManager.Instance.unlocks = unlocks.Save();
		
		} else if (isTestMode) {
            OverlayController.Instance.ShowEndGameSequence(Locale.None, CharacterOption.Luke, buildStateController, mapMode);
        } else {
			CustomAnalytics.ReportStoryGameEnded(CustomAnalytics.Event.CustomGameCompleted, currentGame, timeStarted, CompletionRatio());
			OverlayController.Instance.ShowEndGameSequence(Locale.None, CharacterOption.Luke);
		}
	}

	public PlayerController InstantiatePlayer (WorldLocation heroStartPosition) {
		Vector2 startPos = currentGame.heroStartPosition.ToPosition();
		return InstantiatePlayerAtPoint(startPos);
	}

	/// <summary>
	/// Spawns at the first free cell at or above startPos: with tiles at (4, 2) and (4, 3), a start
	/// of (4, 2) ends at (4, 4). The player field must be set before the HUD calls, which read it
	/// through Instance.
	/// </summary>
	public PlayerController InstantiatePlayerAtPoint (Vector2 startPos) {
		DestroyPlayer();

        float y = startPos.y;
        while (_streamingController.TileExists((int)startPos.x, (int)y)) {
             y++;
		}
        startPos.y = y;

		player = Instantiate(_playerPrefab, worldWrapperTransform).GetComponent<PlayerController>();
		player.gameObject.name = "Player";
		player.transform.localPosition = new Vector3(startPos.x, startPos.y, player.zOffset);

		// Some title texts change the spawned player's scale, and two exact titles adjust movement
		// or inventory; any other title keeps the prefab's values.
		if (currentGame.title.Contains ("grancha")) {
			player.transform.localScale = new Vector3 (2.5f, 2.5f, 2.5f);
		} else if (currentGame.title.Contains ("quark")) {
			player.transform.localScale = new Vector3 (.35f, .35f, .35f);
		}

		if (currentGame.title == "0g") {
			player.swapController.playerMovement.movement.terminalVelocity = 10;
		}

		// The follow component stays disabled from DestroyPlayer until it is re-enabled below,
		// after the HUD and death bounds are set.
		SmoothFollow followComponent = gameplayCamera.GetComponent<SmoothFollow>();
		followComponent.target = player.transform;
		followComponent.SnapToTarget(new Vector3(0, 0, 10f));

		hud.SelectCharacter(currentGame.heroChoice);
		hud.SetupCoinCounter(currentGame);
        hud.SetupBombCounter(currentGame);
   		hud.SetupKeyCounter(currentGame);

		player.swapController.playerMovement.SetPlayerDeathBounds(currentGame.GetBoundingRectForLevels(1));

		followComponent.enabled = true;
		player.isDead = false;
		player.inventory.Load();

		if (currentGame.title == "wwssadadbastart") {
			player.inventory.KonamiCode();
		}

		// Streaming runs once before returning, and precise collision is forced on the cell one
		// unit below the spawn point.
		_streamingController.ProcessStreaming();
		_streamingController.ForcePreciseCollisionEnable(startPos + Vector2.down);

		return player;
	}

	/// <summary>
	/// A bare spawn at a fixed local position: unlike InstantiatePlayerAtPoint, it skips the
	/// free-cell search, the counters, the death bounds, the inventory load and streaming.
	/// </summary>
	public void InstantiateLuke (float xPos = 6f, float yPos = 6f) {

		DestroyPlayer();

		player = Instantiate(_playerPrefab, worldWrapperTransform).GetComponent<PlayerController>();
		player.gameObject.name = "Player";

		player.transform.localPosition = new Vector3(xPos, yPos, player.zOffset);
		SmoothFollow followComponent = gameplayCamera.GetComponent<SmoothFollow>();
		followComponent.target = player.transform;
		followComponent.SnapToTarget(new Vector3(0, 0, 10f));
		hud.SelectCharacter(CharacterOption.Luke);
		followComponent.enabled = true;
	}

	/// <summary>
	/// Disables camera follow even when there is no player, so the camera never keeps tracking a
	/// destroyed transform.
	/// </summary>
	public void DestroyPlayer () {
		if (player != null) {
            Destroy(player.gameObject);
        }
        gameplayCamera.GetComponent<SmoothFollow>().enabled = false;
	}

	/// <summary>
	/// Rooms are 13 units wide: a local x of 30 gives room 2, an x of 200 gives 15, which clamps to
	/// 12, and negative positions clamp to 0.
	/// </summary>
	public GridLocation GetCurrentRoomFromPlayer () {
		Vector3 playerPosLocal = player.transform.localPosition;
		GridLocation currRoom = new GridLocation(
			Mathf.Clamp(Mathf.FloorToInt(playerPosLocal.x / 13f), 0, 12), //clamping just to make sure it never gets close to the edge indicator
			Mathf.Clamp(Mathf.FloorToInt(playerPosLocal.y / 13f), 0, 12) 
		);
		return currRoom;
	}

	public void DecorateTileAtLocation (GarvaRio.Level level, GarvaRio.GridLocation locInLevel, GarvaRio.Project p) {
		_streamingController.DecorateTileAtLocation(level, locInLevel, p);
	}

	public void SetTileAtLocation (TileType type, GarvaRio.Project p, GarvaRio.WorldPos2D location, int zRotation, GarvaRio.ConfigData config) {
        _streamingController.UpdateTileAtLocation(type, p, location, zRotation, config);
	}

	/// <summary>
	/// When a tile is given, the overload that updates that tile is used; without one, the
	/// streaming controller works from the location alone.
	/// </summary>
	public void UpdateTileProjectAtLocationRuntime (GarvaRio.WorldPos2D location, GarvaRio.Project p, Tile t = null) {
		if (t == null) {
			_streamingController.UpdateTileProjectAtLocationRuntime(location, p);
		} else {
			_streamingController.UpdateTileProjectAtLocationRuntime(t, location, p);
		}
	}

	public void RemoveTile (Tile tile) {
		_streamingController.UnloadTile(tile, false);
	}

	/// <summary>
	/// Map and pause both stop time and hide the story panel before opening their overlay; their
	/// dismiss counterparts close the overlay first, then restart time.
	/// </summary>
	public void ShowMap () {
		SetTimeScale(ActiveState.OFF);
		OverlayController.Instance.storyPanel.uiMovable.Hide();
		OverlayController.Instance.ToggleGameplayMap(ActiveState.ON);
	}

	public void DismissMap () {
		OverlayController.Instance.ToggleGameplayMap(ActiveState.OFF);
		SetTimeScale(ActiveState.ON);
	}

	public void PauseGame () {
		SetTimeScale(ActiveState.OFF);
		OverlayController.Instance.storyPanel.uiMovable.Hide();
		OverlayController.Instance.TogglePauseMenu(GarvaRio.ActiveState.ON);
	}

	public void UnPauseGame () {
		OverlayController.Instance.TogglePauseMenu(GarvaRio.ActiveState.OFF);
		SetTimeScale(ActiveState.ON);
	}

	/// <summary>
	/// Coins are counted as the game's yellow blocks.
	/// </summary>
	public int GetTotalCoinsAmount () {
		return currentGame.TotalBlocksByColor(GarvaRio.BlockColor.Yellow);
	}

	public int GetCollectedCoinsAmount () {
		return player.inventory.Items.Coins;
	}
}
