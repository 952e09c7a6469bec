/*
 * Loads the game's shared content once at startup and then answers lookups on it. Awake keeps a
 * single instance, and init records storage paths, registers this object as Project's manager and
 * accessor, and gathers Resources data. It then calls loadAssets, which builds the themes, story
 * games, crate and door images, home game, enemy controller and sprite tables, and movement
 * parameters. Most results live in static fields, so they outlive the instance, and InitComplete
 * stops a second load. The query methods read GameThemes.lookup by a Locale's integer value, so
 * they expect loading to have finished.
 */
using GarvaRio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssetManager : MonoBehaviour, ISaveDelete, IProjectAccessor 
{
    /// <summary>
    /// Set only by the first Awake that runs before loading completes; later duplicates are
    /// destroyed in Awake.
    /// </summary>
    public static AssetManager Instance;
	/// <summary>
	/// Static, so it stays true for the life of the process; once set, a later Awake returns before
	/// init and loading never runs again.
	/// </summary>
	public static bool InitComplete;
	public static Themes GameThemes;
    public static Game[] StoryGames;
	public static string StreamingAssetsPath;
    public static Game HomeGame;
    public Dictionary<EnemyOption, RuntimeAnimatorController> lookupEnemyAnimationControllers;
    /// <summary>
    /// Keyed by GetMission of each story game's locale and hero, so two games that map to the same
    /// mission keep only the one loaded last.
    /// </summary>
    public static Dictionary<Mission, Game> StoryGameLookup = new Dictionary<Mission, Game>(10);

	/// <summary>
	/// Door frame file stems, tried in this order; each theme's door animation holds whichever of
	/// them exist.
	/// </summary>
	string[] _doorIds = new[] {"00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12", "13", "14", "15", "16"};
	string _cratesPath, _doorPath, _homeGamePath;
	string _homeGameFilename = "homeGame.json";

	public Texture2D palette;

	[Header("Hero Thumbs") ]
	public CharacterSpriteSet bobaSprites;
	public CharacterSpriteSet emporerSprites, vaderSprites, greedoSprites, lukeSprites, leiaSprites, hanSprites, chewieSprites;
	public Sprite bobaWithoutHisStupidAntenna;

	[Header("Locale Thumbs") ]
	public Sprite jabbaPalace;
	public Sprite mosEisley, hoth, deathStar, endor;
	
	public Dictionary<CharacterOption, CharacterSpriteSet> characterSprites;
	public Dictionary<Locale, Sprite> localeSprites;

	/// <summary>
	/// Cached by initCharacterMovementParams during init and read again by
	/// SetCharacterMovementParams, which therefore needs init to have run.
	/// </summary>
	GoogleSheetsConnector.GameplayParameters _gameplaySpreadsheetParameters;
	
	void Awake()
	{
		// An object is destroyed only when a different instance is already registered; with
		// Instance null but InitComplete already set, this object returns below without becoming
		// Instance.
		if (Instance != null && Instance != this)
		{
			Debug.LogWarning("<color=cyan>Instance already exists. Destroying duplicate.</color>");
			Destroy(gameObject);
			return;
		}
		if (InitComplete)
		{
			return;
		}
		Instance = this;
		init ();

		GoogleSheetsConnector.Instance.GetCharacterAttributes();

		if (palette == null)
		{
			Debug.LogError("Palette is Null, FIX THIS");
		}
	}

	void init()
	{
		StreamingAssetsPath = Application.streamingAssetsPath;
		Project.BaseStoragePath = Application.persistentDataPath + "/";
		Project.Manager = this;
		Project.Accessor = this;

        // These must be set before loadAssets, since initCrates, initDoors and initHomeGame build
        // every file path from them; for a theme named X the crate is read from
        // .../Themes/Crates/X.png.
        _cratesPath = Application.streamingAssetsPath + "/Themes/Crates/";
		_doorPath = Application.streamingAssetsPath + "/Themes/Doors/";
		_homeGamePath = Application.streamingAssetsPath + "/" + _homeGameFilename;

        BoardSpriteManager.WakeUp ();
        
		var data = new ThreadAction.UnityData
		{
			runtimeAnimatorControllers = Resources.LoadAll<RuntimeAnimatorController>("EnemyControllers"),
			movementParamsText = Resources.Load<TextAsset>("character-sheet").text,
			persistentDataPath = Application.persistentDataPath
		};
		// Names are taken in the same order as the controllers, so index i of both arrays refers
		// to one controller when initEnemyAnimationControllerLookup pairs them.
		data.runtimeAnimatorControllerNames = data.runtimeAnimatorControllers.Select(ctrl => ctrl.name).ToArray();
		
		loadAssets(data);
        Debug.Log("<color=magenta>Asset manager finished loading</color>");
		// Set only after every load step returns, so an exception during loading leaves it false.
		InitComplete = true;
	}

	void loadAssets(ThreadAction.UnityData data)
	{
		// Themes must exist before initCrates and initDoors, which iterate GameThemes.lookup.
		GameThemes = new Themes(StreamingAssetsPath + "/Themes/");
		StoryGames = new Game[StoryGameIds.Length];
		for (int i = 0; i < StoryGameIds.Length; i++)
		{
			// Each value in StoryGameIds is the file stem of a map under GameMaps, so
			// StoryGames[i] corresponds to StoryGameIds[i].
			string filename = StoryGameIds[i] + ".json";
			string path = StreamingAssetsPath + "/GameMaps/" + filename;
			
			string json = StreamingAssetsLoader.LoadString (path);
			if (json != null)
			{
				var game = new Game(json);
				game.isStoryGame = true;
				StoryGames[i] = game;
				StoryGameLookup[GetMission(game.locale, game.heroChoice)] = game;
			}
			else
			{
				// A missing map is only logged and leaves StoryGames[i] null, so readers of
				// StoryGames must allow null slots.
				Debug.LogError("json was null for " + StoryGameIds[i]);
			}
		}
		
		initEnemyAnimationControllerLookup(data.runtimeAnimatorControllers, data.runtimeAnimatorControllerNames);
		initSpriteLookup ();
		initCrates ();
		initDoors ();
		initHomeGame ();
		initCharacterMovementParams(data.movementParamsText, data.persistentDataPath);
	}
	
	void initCharacterMovementParams(string text, string persistentDataPath)
	{
		var parameters = GoogleSheetsConnector.Instance.LoadFromSavedSheet(text);
		_gameplaySpreadsheetParameters = parameters;
		
		// Arrays are sized by the number of CharacterOption values, not by the sheet, and filled
		// index by index from the parsed attributes; slots past the sheet's rows keep their
		// default value.
		int numCharacters = CharacterUtilities.NumCharacters;
		var save_data = new AllCharacterAttributes();
		save_data.movement = new MovementConfig[numCharacters];
		save_data.waterMovement = new WaterMovementConfig[numCharacters];
		
		for (int i = 0; i < parameters.movementAttributes.Length; i++)
		{
			save_data.movement[i] = parameters.movementAttributes[i];
			save_data.waterMovement[i] = parameters.waterMovementAttributes[i];
		}
		
		// The assembled attributes are written under the persistent data path passed in from init.
		save_data.Save(persistentDataPath);
	}

	public void SetCharacterMovementParams(CharacterSwapController swapController)
	{
		var data = _gameplaySpreadsheetParameters;
		var characterControllers = swapController.characterControllers;
		// Index i of each parameter array goes to characterControllers[i], so the sheet rows and
		// the controller list share one character order; each attribute group is copied over its
		// own array length before the movement reset.
		for (int i = 0; i < data.movementAttributes.Length; i++)
		{
			characterControllers[i].movement = data.movementAttributes[i];
			characterControllers[i].waterMovement = data.waterMovementAttributes[i];
		}

		for(int i = 0; i < data.otherCharacterAttributes.Length; i++)
		{
			characterControllers[i].attributes = data.otherCharacterAttributes[i];
		}
		for(int i = 0; i < data.cameraAttributes.Length; i++)
		{
			characterControllers[i].cameraAttributes = data.cameraAttributes[i];
		}
		swapController.playerMovement.Reset();
	}

	public bool IsPoop()
	{
		// SystemInfo.systemMemorySize is in megabytes: 512 gives true, while 2048 gives true only
		// when deviceModel exactly equals an entry of iPad3And4.
		return SystemInfo.systemMemorySize < 768 || Array.IndexOf (iPad3And4, SystemInfo.deviceModel) > -1;
	}

	void initSpriteLookup()
	{
		// Built from Inspector-assigned fields; a field left unassigned maps its key to a null
		// sprite, or to a sprite set whose fields are null.
		localeSprites = new Dictionary<Locale, Sprite> {
			{Locale.TatooineA, jabbaPalace},
			{Locale.TatooineB, mosEisley},
			{Locale.HothA, hoth},
			{Locale.DeathStarA, deathStar},
			{Locale.EndorA, endor}
		};
		characterSprites = new Dictionary<CharacterOption, CharacterSpriteSet> ()
		{
			{ CharacterOption.Boba, bobaSprites },
			{ CharacterOption.Emperor, emporerSprites},
			{ CharacterOption.Vader, vaderSprites },
			{ CharacterOption.Greedo, greedoSprites },
			{ CharacterOption.Luke, lukeSprites },
			{ CharacterOption.Leia, leiaSprites },
			{ CharacterOption.Han, hanSprites },
			{ CharacterOption.Chewie, chewieSprites },
		};
	}
	
	void initDoors ()
	{
		// Null entries in the theme table are skipped, as in initCrates.
		foreach (Theme theme in GameThemes.lookup)
		{
			if (theme == null)
			{
				continue;
			}
			
			string themePath = _doorPath + theme.name;
			var boards = new List<Board> (_doorIds.Length);
			// Frames are added in _doorIds order and missing files are skipped, so a theme with
			// only 00, 01 and 05 gets a three-frame animation, and one with none gets an empty
			// Animation.
			foreach (var id in _doorIds)
			{
				var path = themePath + "/" + id + ".png";
				var data = StreamingAssetsLoader.LoadBytes (path);
				if (data != null)
				{
					boards.Add (new Board (data));
				}
			}
			theme.door = new Animation (boards);
		}
	}
	
	void initCrates ()
	{
		foreach (Theme theme in GameThemes.lookup)
		{
			if(theme == null)
			{
				continue;
			}
			string path = _cratesPath + theme.name + ".png";
			byte[] bytes = StreamingAssetsLoader.LoadBytes (path);
			// Without the image, theme.crate is left as it was.
			if(bytes != null)
			{
				theme.crate = new Board (bytes);
			}
		}
	}

	/// <summary>
	/// Public, so it can be called again to reload; a missing file logs an error and keeps the
	/// previous HomeGame.
	/// </summary>
	public void initHomeGame ()
	{
		string json = StreamingAssetsLoader.LoadString (_homeGamePath);
		if(json != null)
		{
			HomeGame = new Game (json) {isHomeMiniGame = true};
		}
		else
		{
			Debug.LogError("No home game found at "+_homeGamePath);
		}
	}

	void initEnemyAnimationControllerLookup(RuntimeAnimatorController[] controllerObjects, string[] controllerNames)
	{
		lookupEnemyAnimationControllers = new Dictionary<EnemyOption, RuntimeAnimatorController>();
		var nameToEnemyOption = EnemyUtilities.NameToEnemyOption;
		for (var i = 0; i < controllerObjects.Length; i++)
		{
			var ctrl = controllerObjects[i];
			// Each controller's name must be a key of EnemyUtilities.NameToEnemyOption; if two
			// controllers map to one enemy, the later one wins.
			var enemy = nameToEnemyOption[controllerNames[i]];
			lookupEnemyAnimationControllers[enemy] = ctrl;
		}
	}

	void parseStoryGame(string json, int storyGameArrayIndex)
	{
		var game = new Game (json);
		game.isStoryGame = true;
		StoryGames [storyGameArrayIndex] = game;
		StoryGameLookup [GetMission (game.locale, game.heroChoice)] = game;
	}

	/// <summary>
	/// Option values below 4 count as light side: at TatooineA a value of 2 gives JabbaLS and 5
	/// gives JabbaDS; a locale without a case returns Mission.None.
	/// </summary>
	public static Mission GetMission(Locale locale, CharacterOption character)
	{
		Mission mission = Mission.None;

		bool lightSide = (int)character < 4;
		
		switch (locale)
		{
			case Locale.TatooineA:
				if (lightSide)
					mission = Mission.JabbaLS;
				else
					mission = Mission.JabbaDS;
				break;
			case Locale.TatooineB:
				if (lightSide)
					mission = Mission.MosEisleyLS;
				else
					mission = Mission.MosEisleyDS;
				break;
			case Locale.HothA:
				if (lightSide)
					mission = Mission.HothLS;
				else
					mission = Mission.HothDS;
				break;
			case Locale.EndorA:
				if (lightSide)
					mission = Mission.TreetopLS;
				else
					mission = Mission.TreetopDS;
				break;
			case Locale.DeathStarA:
				if (lightSide)
					mission = Mission.DetentionLS;
				else
					mission = Mission.DetentionDS;
				break;
		}
		return mission;
	}

	/// <summary>
	/// Returns null when no story game was stored for the mission.
	/// </summary>
	public static Game GetStoryGame(Mission mission)
	{
		Game game = null;
		if (StoryGameLookup.ContainsKey (mission))
		{
			game = StoryGameLookup [mission];
		}
		return game;
	}

	/// <summary>
	/// Order sets the StoryGames indexes; each value is used only as a file name stem.
	/// </summary>
	public static int[] StoryGameIds = new[]
	{
		1495125859, 1495125860, 1495126539, 1495126540, 1499718437, 1499718438, 1502490643,
		1502490953, 1502490989, 1502491087
	};

	public static string[] iPad3And4 = new[]
	{
		"iPad3,1", "iPad3,2", "iPad3,3", "iPad3,4", "iPad3,5", "iPad3,6"
	};

	public void Save(Project project)
	{
	}

	public void Delete(Project project)
	{
	}

	public Project GetProject(Locale locale, Project.Side side, int projectIdx)
	{
		Project ret = null;
		var theme = GameThemes.lookup[(int)locale];
		// Reads the table of the side given and expects a theme at the locale's index.
		var lookup = side == Project.Side.Light ? theme.lightSideProjects : theme.darkSideProjects;
		// TryGetValue leaves ret null when the index is absent, so a missing project returns null
		// rather than throwing.
		lookup.TryGetValue(projectIdx, out ret);
		return ret;
	}

	public Dictionary<int, Project> GetProjectLookup(Locale locale, Project.Side side)
	{
		var theme = GameThemes.lookup[(int)locale];
		// A side's games are decorated from the other side's tables, as Theme.Get*ForSide give them.
		var lookup = side == Project.Side.Dark ? theme.lightSideProjects : theme.darkSideProjects;
		return lookup;
	}

	public Background GetBackground(Locale locale)
	{
		var theme = GameThemes.lookup[(int)locale];
		if (theme == null)
		{
			return null;
		}
		// The first game background serves as the locale's background; an empty array logs a
		// warning and gives null.
		if (theme.gameBackgrounds.Length > 0)
		{
			return theme.gameBackgrounds[0];
		}
		Debug.LogWarning("No Background for " + locale);
		return null;
	}

	public Background GetLevelBackground(Locale locale, int option)
	{
		var theme = GameThemes.lookup[(int)locale];
		if (theme == null)
		{
			return null;
		}

		// -1 means no room background and returns null without a warning, the same value
		// GetBackgroundChoice returns for an unknown id.
		if (option == -1)
		{
			return null;
		}
		if(theme.roomBackgrounds != null && theme.roomBackgrounds.Length > 0 && option < theme.roomBackgrounds.Length)
		{
			return theme.roomBackgrounds[option];
		}
		Debug.LogWarning("No RoomBackground at index " + option + " for " + locale);
		return null;
	}

	/// <summary>
	/// Inverse of GetLevelBackground: if roomBackgrounds[2] has the given id this returns 2, which
	/// GetLevelBackground(locale, 2) turns back into that background; no match or a missing theme
	/// gives -1.
	/// </summary>
	public int GetBackgroundChoice(Locale locale, int id)
	{
		int ret = -1;
		var theme = GameThemes.lookup[(int) locale];
		if (theme == null)
		{
			Debug.LogWarning("Theme for " + locale + " does not exist, thus, neither does any background choices");
			return ret;
		}

		for (int i = 0; i < theme.roomBackgrounds.Length; i++)
		{
			var back = theme.roomBackgrounds[i];
			if (back.id == id)
			{
				ret = i;
				break;
			}
		}
		return ret;
	}
}
