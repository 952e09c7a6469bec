using UnityEngine;

public class GameSceneController : MonoBehaviour {
    public bool loadRandomGame = false;
    public Camera uiCamera;

    void Awake() {
        SceneController.CurrentScene = SceneName.Gameplay;
        OverlayController.Instance.SetUICamera(uiCamera);
    }

    void Start() {
        // If we don't have data loaded from Google Sheets and we are a loadRandomGame lets subscribe to the OnSheetDownloaded and load the game via the callback
        if (!GoogleSheetsConnector.IsReady && loadRandomGame) {
            GoogleSheetsConnector.Instance.OnSheetDownloaded += LoadGame;
        } else {
            LoadGame();
        }
    }

    void OnDestroy() {
        // Unsubscribes so a late download event can't call into a destroyed scene.
        GoogleSheetsConnector.Instance.OnSheetDownloaded -= LoadGame;
        // Every way out of the level ends its session, so nothing of it runs on under the next scene.
        GameplayController.Instance.ToggleGameplay(GameplayController.ToggleState.Off);
    }

    public void LoadGame() {
        GarvaRio.Game game = PersistController.Instance.GetGame();
        if (game == null && !loadRandomGame) {
            Debug.LogError("Nothing to load from Persistence Controller, maybe check the Load Random Game checkbox?");
            return;
        }

        // Note!!!
        // This is dangerous, but fine I think for playtesting. Basically the cloning is broken because it contains a Copy of a 
        // Level (which contains a Copy of pretty much everything worldlocation related), and it has some terrible dictionaries that just don't clone well at all..
        // Instead of doing that, i'm just grabbing the first game in the spreadsheet list which has a gameBackground AND the gameBackground has colors
        if (loadRandomGame) {
            Debug.Log("<color=cyan>HEY, loadRandomGame is checked in GameSceneController, just heads up!!!</color>");
            // Picks the first story game that has background colours. If none qualifies, game
            // stays as persisted and may be null.
            foreach (GarvaRio.Game g in AssetManager.StoryGames) {
                if (g.gameBackground != null && g.gameBackground.colors != null) {
                    game = g;
                    break;
                }
            }
        }

        LoadGame(game);
    }

    public void LoadGame(GarvaRio.Game game) {
        if (game == null) {
            Debug.LogError("You passed in some borked sauce. Game is null.");
            return;
        }

        // The UI camera and background are set before the game loads so the HUD and backdrop are
        // ready when gameplay starts.
        GameDepsController.Instance.SetUICamera(uiCamera);
        GameDepsController.Instance.SetBackgroundForGame(game);
        GameplayController.Instance.LoadGame(game);

        GameplayController.Instance.ToggleGameplay(GameplayController.ToggleState.On);

        SoundManager.Instance.StopAll(false);
        SoundManager.Instance.PlayMusic(game.locale);
        ClashCanvas.Instance.TryOpen();
    }
}
