using System.Collections.Concurrent;
using UnityEngine;
using GarvaRio;

namespace GameBuilder {
/// <summary>
/// Drives every edit of the open game: each edit updates the Game data, then the map textures and
/// the gameplay view, then sets IsDirty so Update saves it.
/// </summary>
public class BuildManager : MonoBehaviour {
    [Header ("Object States")]
    public Game game;
    public GridLocation currentRoom; // the room the hero is in, use to navigate the hierarchy
    public User currentUser;


    [Header ("Wire Deps")]
    public MapVisualizer mapVisualizer;
    public RoomEditController roomEditController;
    GameplayController _gameplayController;

    float _saveInterval;

    /// <summary>
    /// Static, so the dirty flag is shared by every BuildManager and outlives a scene reload.
    /// </summary>
    public static bool IsDirty = false;

    public Sound interactionSound;


    void Awake () {
        _gameplayController = GameDepsController.Instance.gameplayController;
        // Clears any gameplay left over from an earlier session before this builder edits
        // anything.
        _gameplayController.NukeGameplay ();
    }

    void Start () {
        SoundManager.Instance.PlayBuilderMusic ();
    }

    public Game CreateGame () {
        // New Level
        Reset ();

        game = new Game ();
        // Set the game title
        game.SetTitle (Game.DefaultTitle, false);

        // Set the game's Owner
        if (UserStateManager.Instance == null) {
            Debug.LogError ("UserStateManager is null, this is a real error, whyyyyyyy?!?!?");
        } else if (!UserStateManager.Instance.HasActiveUser ()) { 
            Debug.LogWarning ("Not Logged In");
        } else {
            currentUser = UserStateManager.Instance.currentUser;
            game.SetOwner (currentUser);
        }

        // A new game is saved even if the user makes no edits, so it can show up in the library.
        IsDirty = true; // Force Save
        // Pushes the save one second out; Update then writes it because IsDirty is set.
        PrepareSave ();

        // merely instantiate the gameplay controller so it can after be injected into a level
        _gameplayController.LoadGame (game);

        return game;
    }

    // Set the game that is being edited
    public void SetGame (Game game) {
        //reset wizardry
        Reset ();

        // Set the game to be edited
        this.game = game;

        // set the UI to show this games stuff
        mapVisualizer.SetTexturesForGame (this.game);
        // Must run after the textures are set, since the hero preview uses the game's theme.
        mapVisualizer.uiHero.Init (this.game);
        GameDepsController.Instance.SetBackgroundForGame (this.game);

        // setup gameplayController
        _gameplayController.LoadGame (game);

        // set the current room to the hero room in the game
        currentRoom = game.heroStartPosition.levelLocationInWorld;
    }

    void AutoSkinLevel (Level level) {
        var theme = game.GetTheme ();

        if (theme == null) {
            Debug.LogWarning (string.Format ("No theme for locale \"{0}\", can't autoskin LEVEL.", game.locale));
            return;
        }

        level.SetAutoSkin (theme.GetAutoSkinsForSide (game.side));
    }

    public void SetTheme (Locale choice) {
        bool refreshPreviousMap = false;
        // The locale can only be set once, while it is still None. After that the choice is
        // ignored, but the visuals below are still refreshed.
        if (game.locale != GarvaRio.Locale.None) {
            // it's being changed deep in the flow, this probably means that someone has an outdated editing session. Needa refresh
            Debug.LogError ("Game already has a theme. Can't reset it now, broh. We cut scope, broh.");
        } else {
            game.SetLocale (choice);
            refreshPreviousMap = true;
        }

        mapVisualizer.SetTexturesForGame (game);
        mapVisualizer.uiHero.Init (game);
        GameDepsController.Instance.SetBackgroundForGame (game);
        _gameplayController.LoadGame (game);
        roomEditController.SwapTab (roomEditController.decorateMode.tab);
        roomEditController.SwitchMode (roomEditController.decorateMode);

        // Only a real locale change marks the game dirty; a rejected change refreshes the view
        // without saving.
        if (refreshPreviousMap) {
            IsDirty = true; // Force Save if we're changing to a new map
            PrepareSave ();
        }
    }

    public void SetCharacter (CharacterOption option) {
        if (option == game.heroChoice) {
            // This is the same choice you made as last time, who cares?
            return;
        }

        game.SetHero (option);

        // The hero choice can change the game's side, and the map textures and gameplay view
        // depend on it, so they are rebuilt only when the side really changed.
        bool gameSideHasChanged = game.SetGameSide (option);
        if (gameSideHasChanged) {
            mapVisualizer.SetTexturesForGame (game);

            _gameplayController.LoadGame (game);
        }

        // set up the hero three sprites on the hero library item
        mapVisualizer.uiHero.Init (game);

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    public void SetTitle (string title) {
        game.SetTitle (title);

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    public void SetHeroLocation (WorldLocation loc) {
        // does the room we've moved to exist?
        Level potentialLevel;
        // The hero's room becomes the current room first, so an empty room is created in exactly
        // that spot.
        currentRoom = loc.levelLocationInWorld;
        game.levels.TryGetValue (currentRoom, out potentialLevel);

        // A room with no level yet gets a blank Level, so later game.levels[currentRoom] lookups
        // find an entry.
        if (potentialLevel == null) {
            // if we're creating a new room, this room should just be a blankety blank black block
            game.SetLevelAtLocation (currentRoom, new Level ());
        } 

        game.SetStartLocation (loc);

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    public void SetLayout (BlockColor[,] layout) {
        // One 13x13 room, matching the factor of 13 used for world positions below.
        byte[] byteArray = new byte [Consts.PIXELS_PER_BOARD];
        Utils.SetBoardArrayFromMatrix (layout, byteArray);


        Level lvl = new Level (byteArray);

        // The skin is applied after the level is stored and before the textures are drawn, so the
        // tiles use this theme's skins.
        game.SetLevelAtLocation (currentRoom, lvl, false);
        AutoSkinLevel (lvl);

        mapVisualizer.SetTileTexture (currentRoom, byteArray);
        mapVisualizer.SetDetailTexture (currentRoom);
        // tells the level there's enemies to load
        mapVisualizer.currentActiveTile.SetupEnemies ();

        _gameplayController.SetNewLevelAtLocation (currentRoom);

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    // called from Map script when you switch tabs to make sure that colors are updated
    public void RefreshCurrentLevel () {
        Level currentLvl = GetCurrentLevel ();
        AutoSkinLevel (currentLvl);

        mapVisualizer.SetTileTexture (currentRoom, currentLvl.wireframe);
        mapVisualizer.SetDetailTexture (currentRoom);
        // tells the level there's enemies to load
        mapVisualizer.currentActiveTile.SetupEnemies ();

        _gameplayController.SetNewLevelAtLocation (currentRoom);

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    public void SetWireframeBlockAtLocation (BlockColor color, GridLocation loc) {
        // Throws KeyNotFoundException if the current room has no level; callers must have set or
        // created it first.
        Level lvl = game.levels [currentRoom];
        lvl.SetBlockAtLocation (loc, (byte)color);

        mapVisualizer.SetTileTexture (currentRoom, lvl.wireframe);
        mapVisualizer.SetDetailTexture (currentRoom);

        TileType t = GarvaRio.ConfigData.GetDefaultTileType ((byte)color, game.locale);
        Project p = lvl.GetProjectAtLocation (loc);
        // A room is 13 tiles wide, so world = room * 13 + cell; for example room c=2 and cell c=4
        // give world x=30.
        WorldPos2D wp = new WorldPos2D (currentRoom.c * 13 + loc.c, 
                                        currentRoom.r * 13 + loc.r);

        _gameplayController.SetTileAtLocation (t, p, wp, 0, null);

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    public void SetDecoAtLevelLocation (Project project, GridLocation loc, bool isCrate = false) {
        Level level = game.levels [currentRoom];
        level.SetDecoAtLocation (loc, project);

        if (isCrate) {
            // Crates always use the theme's crate art, whatever project was passed in.
            _gameplayController.DecorateTileAtLocation (level, loc, game.GetTheme ().crate);
        } else {
            _gameplayController.DecorateTileAtLocation (level, loc, project);
        }

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    public void SetConfigAtLevelLocation (ConfigData config, GridLocation loc) {
        Level level = game.levels [currentRoom];
        level.SetConfigAtLocation (loc, config);
        // handle special cases for config data
        if (config is WhiteData) {
            WhiteData whiteData = config as WhiteData;
            // An EndFlag block also records the game's end point in world coordinates.
            if (whiteData.behavior == StoryBehavior.EndFlag) {
                game.SetGameEndFlagAtLocation (new WorldLocation (level.location, loc));
            }
        }
        TileType type = ConfigData.GetTileTypeForConfigData (config);
        Project overrideProject = null;
        if (config is PinkData) {
            overrideProject = game.GetTheme ().crate;
        } else {
            overrideProject = level.GetProjectAtLocation (loc);
        }

        int rotation = 0;
        // Air jets share one sprite that is rotated to face their direction; other types keep
        // rotation 0.
        if (type == TileType.AirJetDown) {
            rotation = 180;
        } else if (type == TileType.AirJetLeft) {
            rotation = 90;
        } else if (type == TileType.AirJetRight) {
            rotation = 270;
        }

        _gameplayController.SetTileAtLocation (
            type,
            overrideProject,
            new WorldPos2D (currentRoom.c * 13 + loc.c, 
                            currentRoom.r * 13 + loc.r),
            rotation,
            config);

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    // Remove Block
    public void RemoveBlockAtLocation (GridLocation loc) {
        Level level = GetCurrentLevel ();
        level.RemoveBlockAtLocation (loc);

        mapVisualizer.SetTileTexture (currentRoom, level.wireframe);
        mapVisualizer.SetDetailTexture (currentRoom);
        mapVisualizer.storyBlockContainer.RemoveAtLocation (loc);

        TileType t = GarvaRio.ConfigData.GetDefaultTileType ((int)BlockColor.Blank, game.locale);
        WorldPos2D wp = new WorldPos2D (currentRoom.c * 13 + loc.c, 
                                        currentRoom.r * 13 + loc.r);

        _gameplayController.SetTileAtLocation (t, null, wp, 0, null);

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    public void SetLevelBackground (Background bg) {
        GetCurrentLevel ().SetBackground (bg);
        mapVisualizer.SetDetailTexture (currentRoom);

        IsDirty = true; // Force Save
        PrepareSave ();
    }

    public Level GetCurrentLevel () {
        return game.levels [currentRoom];
    }

    /// <summary>
    /// Saves at most once a second. Each PrepareSave pushes the deadline back, so nonstop editing
    /// can hold off the save until edits pause for a second.
    /// </summary>
    public void Update () {
        if (Time.time > _saveInterval) {
            // The next deadline is set even when nothing is dirty, so a check happens once per
            // second.
            _saveInterval = Time.time + 1; // save once per second
            if (IsDirty) {
                SaveGame ();
            }
        }
    }

    public void PrepareSave () {
        _saveInterval = Time.time + 1; // save once per second
    }

    public bool SaveGame () {
        if (!IsDirty) {
            return false;
        }

        // Ownership is set again on every save, to the signed-in user (currentUser is stored only
        // when a game is created, so a game opened from the library would get null).
        if (UserStateManager.Instance.currentUser != null) {
            game.SetOwner (UserStateManager.Instance.currentUser);
        }

        // If the save fails, IsDirty stays true and the next tick tries again.
        if (game.Save ()) {
            IsDirty = false;
            return true;
        }
        return false;
    }

    public void Reset () {
        // Until SetGame or CreateGame runs, game is null and currentRoom is invalid, so edit calls
        // made in between will throw.
        game = null;
        currentRoom = GridLocation.InvalidLocation;

        if (mapVisualizer != null) {
            mapVisualizer.Reset ();
        }
    }
}
}
