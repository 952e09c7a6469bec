/*
 * Holds the app-wide singleton that survives scene loads. It caches its five required sibling
 * managers, reports startup analytics once, and carries the game chosen for the next gameplay
 * scene. In Awake only the first instance registers, and later copies destroy their own
 * GameObject. SetGame stores a game, and GetGame hands it back only when its id is nonzero.
 */
using System.Collections.Generic;
using UnityEngine;
using GarvaRio;

[RequireComponent(typeof(AssetManager))]
[RequireComponent(typeof(AssetUtilities))]
[RequireComponent(typeof(SoundManager))]
[RequireComponent(typeof(SceneController))]
[RequireComponent(typeof(UserStateManager))]

public class PersistController : MonoBehaviour {
    public static PersistController Instance;
    public static bool Production = true;
    public static bool InitComplete;
    public static bool Alpha;
    public string versionNumber = "1.0.1b15";
    [HideInInspector] public AssetManager assetManager;
    [HideInInspector] public AssetUtilities assetUtilities;
    [HideInInspector] public SoundManager soundManager;
    [HideInInspector] public SceneController sceneController;
    [HideInInspector] public UserStateManager userStateManager;

    private Game _gameToLoad;

    private void Awake(){
        if (Instance != null && Instance != this){
            Debug.LogWarning("<color=cyan>Instance already exists. Destroying duplicate.</color>");
            GameObject.Destroy(this.gameObject);
            return;
        }
        if (InitComplete){
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        assetManager = GetComponent<AssetManager>();
        assetUtilities = GetComponent<AssetUtilities>();
        soundManager = GetComponent<SoundManager>();
        sceneController = GetComponent<SceneController>();
        userStateManager = GetComponent<UserStateManager>();
        this.gameObject.AddComponent<FetchCameraParams>();
        CustomAnalytics.ReportOnDevice();
        // The event records the version string and the Alpha flag as they stand during this Awake,
        // so Alpha must already be set to be reported.
        CustomAnalytics.SendEvent(CustomAnalytics.Event.Startup, new Dictionary<string, object>() {
			{ "Game Version", versionNumber },
			{ "Is Alpha Mode?", Alpha }
		});
        InitComplete = true;
    }

    public void SetGame(Game game) {
        this._gameToLoad = game;
    }

    public Game GetGame() {
        // A game with id 0 counts as no game, so callers get null, just as when nothing or null
        // was stored.
        if (this._gameToLoad != null && this._gameToLoad.id != 0) {
            return this._gameToLoad;
        }

        return null;
    }
}
