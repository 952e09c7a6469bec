using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaRio {
	[Serializable]
	public class Game : Project, IGame {
		/// <summary>
		/// The locale is the theme for the Game. This determines which decorations are used in each level.
		/// </summary>
		public Locale locale; 
		/// <summary>
		/// The Character Option is the hero choice (JediMale, JediFemale, SithMale, SithMale, Myth)
		/// </summary>
		public CharacterOption heroChoice;
		/// <summary>
		/// The Background Choice determines which of the five backgrounds per locale is displayed for the game
		/// </summary>
		public int backgroundChoice; 
		/// <summary>
		/// The start position of the hero
		/// </summary>
		public WorldLocation heroStartPosition;
		/// <summary>
		/// The end position of the hero
		/// </summary>
		public WorldLocation gameEndFlag;
		/// <summary>
		/// The bounding rectangle of the wireframe space of the game
		/// </summary>
		public Rect worldBoundingRect; 

		// Denormalized for Gallery Panel
		public GridLocation startLevel = GridLocation.InvalidLocation;
		public int plays;
		public int levelCount;

		// Added for server side functionality
		public User owner;
		public Featured featured;
		public bool published;
		public bool reviewed;
		public bool approved;
		public string adminMessage;
		public string wireframePNG;
		public string createdAt;
		public string lastModifiedDate;
		
		private static int _NextGameIDOffset;

		public string _id;
		public string ownerId;
		public bool isStoryGame;
		public bool isHomeMiniGame;
		
		
		private Side _previousSide;

		/// <summary>
		/// The dictionary representing all of the Levels in a Game. The key is the grid location for the level within the game wireframe.
		/// </summary>
		[NonSerialized]
		public Dictionary<GridLocation, Level> levels;	// <-- Can't serialize a dictionary natively
		/// <summary>
		/// Background for the Game. Unnecessary information within the game.json contents.
		/// </summary>
		[NonSerialized]
		public Background gameBackground;
		/// <summary>
		/// Meta info for level. Meta is the small single file needed to list in the Games Gallery so the users doesn't have to parse every game file just to display a list
		/// </summary>
		[NonSerialized]
		public GameMeta meta;
		
		public event HandleUpdate OnUpdate;
		public event HandleTitleChange OnTitleChange;
		public event HandleTheme OnThemeChange;
		
		public enum Featured{None, Current, Formerly}

		public List<GridLocation> levelKeys = new List<GridLocation> ();
		public List<Level> levelValues = new List<Level> ();
		public bool HasSaved { get; set; }

		[NonSerialized]
		private bool _projectPathExists;

		public static string Filename = "game.json";
		public static string StoryGamesDirectory = "StoryGames";
		public static string RootDirectory = "Games";
		public static string SubDirectory = "myGames";
		public static string DefaultTitle = "My Game";

		/// <summary>
		/// Creates a Game with no levels in it
		/// </summary>
		/// <param name="shouldSave">Determines if the Game should save immediately after construction</param>
		public Game(bool shouldSave = true) {
			type = ProjectType.Game;
			id = GenerateID();
			levels = new Dictionary<GridLocation, Level>();
			startLevel = GridLocation.InvalidLocation;
			heroStartPosition = WorldLocation.HeroStartingLocation();
			gameEndFlag = WorldLocation.InvalidLocation();
			worldBoundingRect = GetBoundingRectForLevels();
			locale = Locale.None;
			projectPath = MyProjectPath() + "/" + id.ToString();
			if (shouldSave) {
				Directory.CreateDirectory (projectPath);
				_projectPathExists = true;
				Save ();
			}
		}
		
		/// <summary>
		/// Creates a Game with a single Level in it
		/// </summary>
		/// <param name="level">The initial level to be placed into the game, placed at (0,0) in the worldGrid</param>
		/// <param name="shouldSave">Determines if the Game should save immediately after construction</param>
		public Game(Level level, bool shouldSave = true) {
			type = ProjectType.Game;
			id = GenerateID();
			heroStartPosition = WorldLocation.HeroStartingLocation();
			levels = new Dictionary<GridLocation, Level>();
			levels.Add(level.location, level);
			gameEndFlag = WorldLocation.InvalidLocation();
			worldBoundingRect = GetBoundingRectForLevels();
			locale = Locale.None;
			projectPath = MyProjectPath() + "/" + id.ToString();
			if (shouldSave) {
				Directory.CreateDirectory (projectPath);
				_projectPathExists = true;
				Save ();
			}
		}
		
		public delegate void HandleUpdate();
		public delegate void HandleTitleChange(string title);

		public delegate void HandleTheme(Locale theme);
		
		/// <summary>
		/// Instantiate a game from a json string
		/// </summary>
		/// <param name="s">The json string from the game.json contents</param>
		public Game(string s) {
			// Fields are overwritten in place, so initializers on levelKeys and levelValues stay
			// in effect when the JSON lacks them; the levels dictionary is left null until
			// levelPost rebuilds it.
			JsonUtility.FromJsonOverwrite(s, this);
			type = ProjectType.Game;
			projectPath = MyProjectPath() + "/" + id.ToString ();
			if (!Directory.Exists (projectPath)) {
				Directory.CreateDirectory (projectPath);
			}
			_projectPathExists = true;
			// levelPost needs the deserialized locale and heroChoice, so it must run after the
			// overwrite; it replaces levels with a fresh dictionary built from the parallel lists.
			levelPost ();
		}

		/// <summary>
		/// Used after JsonUtility.FromJson, which does not run the string constructor, so this
		/// repeats the same post-load steps: path, directory and level rebuild.
		/// </summary>
		public void PostDeserialization() {
			type = ProjectType.Game;
			projectPath = MyProjectPath() + "/" + id.ToString ();
			if (!Directory.Exists (projectPath)) {
				Directory.CreateDirectory (projectPath);
			}
			_projectPathExists = true;
			levelPost ();
		}
		
		/// <summary>
		/// Prepares the game for return to json. This method converts the `Dictionary` type to two `List`s which can be properly serialized.
		/// </summary>
		void levelPre () {
			// Lists deserialized from old files or a dictionary never built can be null;
			// serialization then writes whatever the lists already hold.
			if (levelKeys == null || levelValues == null || levels == null) {
				return;
			}
			levelKeys.Clear ();
			levelValues.Clear ();
			foreach (KeyValuePair<GridLocation, Level> kvp in levels) {
				levelKeys.Add (kvp.Key);
				levelValues.Add (kvp.Value);
				// Each level flattens its own deco and config dictionaries here, using the game
				// locale to resolve decoration ids.
				kvp.Value.OnBeforeSerialize(locale);
			}
		}
		
		/// <summary>
		/// Resolves a game after de-serialization and fills in all the values for the Inspector and playtesting throughout the application.
		/// </summary>
		void levelPost () {
			levels = new Dictionary<GridLocation, Level> ();
			if (Accessor != null) {
				// side is derived from heroChoice before levels are restored, because each level
				// resolves decorations for that side.
				side = CharacterUtilities.GetHeroSide(heroChoice);
				gameBackground = Accessor.GetBackground(locale);
			} else {
				Debug.LogError("Accessor is null, did you setup an AssetManager with the IProjectAccessor Interface?");
			}
			// Pairs are taken up to the shorter list, so a mismatched count drops trailing entries
			// instead of throwing; a duplicate key in levelKeys still throws from Add.
			for (int i = 0; i != Math.Min (levelKeys.Count, levelValues.Count); i++) {
				levels.Add (levelKeys [i], levelValues [i]);
				levelValues [i].OnAfterDeserialize (locale, side);
			}
			if (owner != null) ownerId = owner._id;
			else Debug.LogWarning ("The owner field for this Game is null");
		}

		public static string BaseStoragePath() {
			return Application.persistentDataPath + "/" + RootDirectory;
		}

		public static string MyProjectPath()
		{
			return Project.BaseStoragePath + RootDirectory + "/" + SubDirectory;
		}

		public string ToJSON() {
			// The parallel level lists must be refreshed before JsonUtility runs, since the
			// dictionary itself is not serialized.
			levelPre();
			// The arcade's details show the room count of a server copy from this field.
			levelCount = levels.Count;
			// Stored as a culture-dependent short date string, so the format follows the device
			// settings.
			lastModifiedDate = DateTime.Now.ToShortDateString ();
			if(meta == null) {
				meta = new GameMeta (id, title, locale, heroChoice, heroStartPosition, gameEndFlag);
				meta.levelCount = levels.Count;
				meta.lastModifiedDate = lastModifiedDate;
			}
			else {
				meta.id = id;
				meta.title = title;
				meta.locale = locale;
				meta.heroChoice = heroChoice;
				meta.heroStartPosition = heroStartPosition;
				meta.gameEndFlag = gameEndFlag;
				meta.levelCount = levels.Count;
				meta.lastModifiedDate = lastModifiedDate;
			}
			return JsonUtility.ToJson(this);
		}

		public void SaveToServer (Action<bool, string> callback) {

			var json = ToJSON ();
			// On success the server reply is parsed as a full Game only to copy its server _id
			// back, then saved so later calls take the PUT path.
			Action<bool, string> serverCallback = (status, response) => {
				if (status && !String.IsNullOrEmpty (response)) {
					var game = new GarvaRio.Game (response);
					_id = game._id;
					Save ();
				}
				callback (status, response);
			};

			// An empty _id means the game has never reached the server, so it is created with
			// POST; otherwise the existing record is replaced with PUT.
			if (string.IsNullOrEmpty (_id)) {
				ServerInterface.PostUrl ("v2/games", json, true, serverCallback);
			} else {
				ServerInterface.PutUrl ("v2/games/" + _id, json, true, serverCallback);
			}
		}
		
		/// <summary>
		/// Synchronously saves the game to the disk. 
		/// </summary>
		public bool Save () {
			// Games without a theme are never written to disk; callers get false and nothing is
			// saved.
			if (locale == Locale.None) { return false; }
			
			var _json = ToJSON ();
			if (String.IsNullOrEmpty (_json)) {
				Debug.LogError ("Level " + id + " JSON was an empty string.");
				return false;
			}
			try {
				// The flag avoids a directory check on every save once the constructor or loader
				// has made sure the folder exists.
				if (!_projectPathExists) {
					Directory.CreateDirectory (projectPath);
				}
				File.WriteAllText (projectPath + "/" + Filename, _json);
				// game.json is written before the meta file, so a failure between the two writes
				// leaves a meta from the previous save.
				File.WriteAllText (projectPath + "/" + GameMeta.Filename, meta.ToJSON ());
				return true;
			} catch (Exception e) {
				Debug.LogError ("Error saving with message: " + e.Message);
			}
			return false;
		}

		/// <summary>
		/// This is an odd variant, we need it for the CLI renderer. It is kind of
		/// a test renderer Utility
		/// </summary>
		/// <returns><c>true</c>, if game was saved, <c>false</c> otherwise.</returns>
		/// <param name="path">Path.</param>
		/// <param name="filename">Filename.</param>
		public bool Save( string path, string filename ) {
			// the game requires a locale for proper generation.
			if (locale == Locale.None) {
				Debug.LogWarning("Can't Save without a Locale bro");
				return false;
			}

			var _json = ToJSON ();
			if (String.IsNullOrEmpty (_json)) {
				Debug.LogError ("Level " + _id + " JSON was an empty string.");
				return false;
			}
			try {
				if( !Directory.Exists( path ) ) {
					Directory.CreateDirectory( path );
				}
				File.WriteAllText (path + "/" + filename, _json);
				File.WriteAllText (path + "/" + GameMeta.Filename, meta.ToJSON ());
				return true;
			} catch (Exception e) {
				Debug.LogError ("Error saving with message: " + e.Message);
			}
			return false;
		}

		/// <summary>
		/// Deletes the game directory from the disk and removes the game from the project manager
		/// </summary>
		public void Delete() {
			// Either the cached flag or a live check allows deletion; the project manager entry is
			// removed even when the folder was missing.
			if (_projectPathExists || Directory.Exists (projectPath)) {
				Directory.Delete (projectPath, true);
			} else {
				Debug.LogError ("Directory does not exist");
			}
			Project.Manager.Delete (this);
			_projectPathExists = false;
		}

		/// <summary>
		/// Sets the locale and recalculates the background
		/// </summary>
		/// <param name="loc">The locale to set the Game</param>
		public Game SetLocale( Locale loc, bool shouldSave=true ) {
			locale = loc; 
			if (Accessor != null) {
				gameBackground = Accessor.GetBackground (locale);
			}
            // Listeners are told before the save, so they see the new locale even if saving fails.
            OnThemeChange?.Invoke(locale);
			if (shouldSave) Save();
			return this;
		}
		
		/// <summary>
		/// Changes the game title in both the meta and field
		/// </summary>
		/// <param name="_title">The new title for the game</param>
		public Game SetTitle ( string _title, bool shouldSave = true ) {
			base.SetTitle ( _title );
            OnTitleChange?.Invoke(title);
			if (shouldSave) Save();
			return this;
		}
		
		/// <summary>
		/// Associates the owner with the game. This is used by the server requests to associate games with owners
		/// </summary>
		/// <param name="_owner">The owner of the game</param>
		/// <param name="shouldSave">Determines if the game will be saved or not</param>
		public IGame SetOwner( User _owner, bool shouldSave = false ) {
			owner = _owner;
			// Throws if _owner is null, after owner has already been assigned.
			ownerId = _owner._id;
			if (shouldSave) Save();
			return this;
		}
		
		/// <summary>
		/// Sets the start level of the Game and the Hero Starting Position
		/// </summary>
		/// <param name="loc">The world location for the hero start position</param>
		/// <param name="shouldSave">Determines if the game will be saved or not</param>
		public Game SetStartLocation( WorldLocation loc, bool shouldSave = true ) {
			// The start level is taken from the hero position so the two stay on the same level.
			startLevel = loc.levelLocationInWorld;
			heroStartPosition = loc;
			if (shouldSave) Save();
			return this;
		}
		
		/// <summary>
		/// Changes the hero choice for the game, this can change it to another JediMale, JediFemale, SithMale, SithFemale, or Myth
		/// </summary>
		/// <param name="option">The new character choice</param>
		/// <param name="shouldSave">Determines if the game will be saved or not</param>
		public Game SetHero( CharacterOption option, bool shouldSave = true ) {
			heroChoice = option;
			if (shouldSave) Save();
			return this;
		}
		
		/// <summary>
		/// Changes the hero choice for the game and moves the hero to the given world location.
		/// </summary>
		/// <param name="option">The new character choice</param>
		/// <param name="worldLocation">The world location for the hero</param>
		/// <param name="shouldSave">Determines if the game will be saved or not</param>
		public Game SetHeroAtLocation( CharacterOption option, WorldLocation worldLocation, bool shouldSave= true ) {
			heroChoice = option;
			heroStartPosition = worldLocation;
			if (shouldSave) Save();
			BlastUpdate();
			return this;
		}
		
		/// <summary>
		/// Moves the hero to location in the Game. This is a synonym for SetHeroAtLocation
		/// </summary>
		/// <param name="levelLocInWorld">The level world location in world</param>
		/// <param name="locInLevel">The local location of block in the level</param>
		/// <param name="shouldSave">Determines if the game will be saved or not</param>
		public void MoveHero(GridLocation levelLocInWorld, GridLocation locInLevel, bool shouldSave =false) {
			heroStartPosition = new WorldLocation (levelLocInWorld, locInLevel);
			if (shouldSave) Save();
			BlastUpdate();
		}
		
		/// <summary>
		/// Sets the Side (LightSide, DarkSide) of the game using the given character choice
		/// </summary>
		/// <param name="character">The character selected</param>
		/// <param name="shouldApplyChanges">Should we apply changes</param>
		public bool SetGameSide( CharacterOption character, bool shouldApplyChanges = true ) {
			var newSide = CharacterUtilities.GetHeroSide ( character );
			bool changed = side != newSide;
			// _previousSide is overwritten on every call, even when the side does not change.
			_previousSide = side;
			side = newSide;
			if (shouldApplyChanges) {
				if (changed) ApplySideChange ();
			}
			return changed;
		}
		
		/// <summary>
		/// Applies the side change of the Game. This method will select the correct skins for the single/multi decorations. It will also
		/// set the reference to the correct decorations for the more complicated decorations like SmashBlocks, KeyBlocks, and Coins.
		/// These enemies are dependent on a reference to the skins for light/dark
		/// </summary>
		void ApplySideChange () {
			var theme = GetTheme ();
			var autoSkins = theme.GetAutoSkinsForSide ( side );
			var lightEnemies = theme.lightSideEnemies;
			var darkEnemies = theme.darkSideEnemies;
			Enemy[] original = null, converted = null;
			// original holds the enemies the old hero met, from the table opposite its side: when
			// the new side is Dark the old enemies were dark, and the mapping turns them light.
			if (side == Side.Dark) {
				original = darkEnemies;
				converted = lightEnemies;
			} 
			else {
				original = lightEnemies;
				converted = darkEnemies;
			}
			// Maps old enemy id to the enemy at the same index on the other side; both enemy
			// arrays are indexed in step and converted must be at least as long as original.
			var enemyMapping = new Dictionary<int, Enemy> (4);
			for (int i = 0; i < original.Length; i++) {
				if (original [i] != null && converted [i] != null) {
					enemyMapping[original[i].id] = converted[i];
				} else {
					Debug.LogError("Missing analogous enemy for option idx \"" + i + "\" in locale - " + locale);
				}
			}
			foreach (var kvp in levels) {
				kvp.Value.ApplySideChange ( autoSkins, enemyMapping );
			}
		}
		
		/// <summary>
		/// Sets the game end flag to a given world location
		/// </summary>
		/// <param name="worldLocation">The location to put the flag in the game</param>
		/// <param name="shouldSave">Determines if the game will be saved or not</param>
		public Game SetGameEndFlagAtLocation( WorldLocation worldLocation, bool shouldSave=true ) {
			gameEndFlag = worldLocation;
			if (shouldSave) Save();
			return this;
		}
		
		/// <summary>
		/// Removes the flag if it is at the given location
		/// </summary>
		/// <param name="loc">The given location of the flag</param>
		/// <param name="shouldSave">Determines if the game will be saved or not</param>
		public void RemoveGameEndFlag ( WorldLocation loc, bool shouldSave=true) {
			if (loc != gameEndFlag) {
				return; 
			}
			gameEndFlag = WorldLocation.InvalidLocation();
			if (shouldSave) Save();
		}
		
		/// <summary>
		/// Applies an auto skin to the board, while maintaining the decoration values
		/// </summary>
		public void ApplyAutoSkinAndKeepDeco() {
			// Side is recalculated from the hero without applying the enemy swap, only to pick the
			// matching skins.
			SetGameSide( heroChoice, false );
			Debug.LogError(string.Format("Game: {0}, Side: {1}", id, side));
			var autoSkins = GetTheme ().GetAutoSkinsForSide ( side );
			foreach (var kvp in levels) {
				kvp.Value.SetAutoSkinAndKeepDeco ( autoSkins );
			}
		}
        
		/// <summary>
		/// Returns the theme for the Game so child decorations can be accurately referenced by the Game. This is an abstracted method because of
		/// the possibility of users to switch themes in the future. 
		/// </summary>
		/// <returns>The theme for the game level</returns>
		public Theme GetTheme() {
			// Indexed by the locale's enum value, so Locale.None or an out-of-range value depends
			// on what the lookup table holds at that index.
			return AssetManager.GameThemes.lookup [(int)locale];
		}
		
		/// <summary>
		/// Handles the job of finding a Game Level at a given location in the WorldBounding Rect
		/// </summary>
		/// <param name="loc">The grid location of the level in the game</param>
		/// <returns>The level at that location or null</returns>
		public Level GetLevelAtLocation( GridLocation loc ) {
			if (levels.ContainsKey (loc)) {
				return levels[loc];
			}
			return null;
		}
		
		/// <summary>
		/// Sets the level at a location and recalculates the world bounding rect for the entire game
		/// </summary>
		/// <param name="loc">The grid location in the game wireframe that this level will be set to</param>
		/// <param name="level">The level to set</param>
		/// <param name="shouldSave">Determines if the game will be saved or not</param>
		public Game SetLevelAtLocation( GridLocation loc, Level level, bool shouldSave = true ) {
			level.location = loc;
			levels[loc] = level;
			worldBoundingRect = GetBoundingRectForLevels ();
			if (shouldSave) Save();
			return this;
		}
		
		/// <summary>
		/// Removes the level from the game if there are 2 or more levels in the game
		/// </summary>
		/// <param name="loc">The gird location of the level in the game wireframe</param>
		/// <param name="shouldSave">Determines if the game will be saved or not</param>
		public void RemoveLevelAtLocation ( GridLocation loc, bool shouldSave =true ) {
			// A game always keeps at least one level; removing the last one is silently ignored.
			if (levels.Count <= 1) { return; }

			if (levels.ContainsKey (loc)) {
				levels.Remove (loc);
				worldBoundingRect = GetBoundingRectForLevels();
				if (shouldSave) Save();
				BlastUpdate();
			}
		}
		
		/// <summary>
		/// Generic method to force the Game UI to update
		/// </summary>
		public void BlastUpdate()
		{
			OnUpdate?.Invoke();
		}
		
		/// <summary>
		/// Calculates the bounding rectangle of the game in level terms. <br />
		/// This method will iterate over each level in the game and return a rectangle representing the blocks wireframe space where 
		/// the boolean is true meaning blocks are there. This is used to display the appropriate amount of view area without all the emtpy space.
		/// </summary>
		/// <returns>The bounding rectangle of the game</returns>
		public Rect GetBoundingRectForLevels( int levelPadding = 0) {
			// 13 is the level grid size. Y runs inverted: maxY starts high and takes the smallest
			// row, minY the largest, so the rect's height comes out positive.
			int minX = 13, maxX = 0, minY = 0, maxY = 13;
			foreach (KeyValuePair<GridLocation, Level> kvp in levels) {
				if (kvp.Key.c <= minX) minX = kvp.Key.c;
				if (kvp.Key.c >= maxX) maxX = kvp.Key.c;
				// With levels only at (c=2,r=3): minX=2, maxX=3, maxY=3, minY=4; times 13 gives
				// Rect(26, 39, 13, 13). An empty game gives Rect(169, 169, -169, -169).
				if (kvp.Key.r <= maxY) maxY = kvp.Key.r;
				if (kvp.Key.r >= minY) minY = kvp.Key.r;
			}

			// yes these are wrong, but they are just for the bounding rect calcualtions
			minY += 1;
			maxX += 1;
			
			minX -= levelPadding;
			maxX += levelPadding;
			minY += levelPadding;
			maxY -= levelPadding;
			
			// convert to rect space from world location space
			minX *= 13;
			minY *= 13;
			maxX *= 13;
			maxY *= 13;
			
			return new Rect(minX, maxY, maxX - minX, minY - maxY);
		}

		/// <summary>
		/// Generates an ID based on the current timestamp and an offset to make it unique per device, per game
		/// </summary>
		/// <returns>Seconds since 1/1/1970 plus an offset</returns>
		public override int GenerateID() {
			// The static counter keeps IDs distinct when several games are created within the same
			// second; it resets on each app start.
			_NextGameIDOffset++;
			// Seconds since 1970 fit an int until 2038, after which the cast overflows.
			return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds + _NextGameIDOffset;
		}

		/// <summary>
		/// Gets games by their integer value (Guid) is mapping to a Directory as `%persistantDataPath%/Games/myGames/{GUID}`
		/// </summary>
		/// <returns>The game by identifier.</returns>
		/// <param name="gameId">Game identifier.</param>
		public static Game GetGameById(int gameId) {
			var filePath = MyProjectPath() + "/" + gameId + "/" + Filename;
			if (!File.Exists (filePath)) {
				return null;
			} else {
				string fileJSON = File.ReadAllText (filePath);
				// FromJson does not call the string constructor, so PostDeserialization must run
				// to rebuild levels and the path.
				var game = JsonUtility.FromJson<Game> (fileJSON);
				game.PostDeserialization ();
				return game;
			}			
		}

		/// <summary>
		/// Gets all Games in sorted in descending order based on the last time the directory was written to
		/// </summary>
		/// <returns>An array of directory infos representing all saved games since last delete</returns>
		public static DirectoryInfo[] GetSavedDirectories() {
			DirectoryInfo Info = null;
			var subPath = MyProjectPath();
			if (Directory.Exists (subPath)) {
				Info = new DirectoryInfo (subPath);
			} 
			else {
				Directory.CreateDirectory (subPath);
				Info = new DirectoryInfo (subPath);
				Debug.Log("SubDirectory " + SubDirectory + " did not exist, created it");
			}
			// Sorting uses directory write time, which changes when files inside are created or
			// removed.
			DirectoryInfo[] infos = Info.GetDirectories();
			DirectoryInfo[] sorted = infos.OrderByDescending(p => p.LastWriteTime).ToArray();
			return sorted;
		}
		
		/// <summary>
		/// Generates a formatted url for the playtest play API route. This tells the server to increment 
		/// the play count
		/// </summary>
		public void PlayGame() {
			string url = "v2/playGame/" + _id;
			bool authorize = false;
			// Fire-and-forget: the reply is ignored and no authorization is sent. An empty _id
			// still produces a request to the bare route.
			ServerInterface.GetUrl (url, authorize, (bool didGet, string output) => {});
		}

		/// <summary>
		/// Finds the start level of the game. If the starting level was not populated it returns the first level it finds
		/// </summary>
		/// <returns>The location of the start level</returns>
		public GridLocation GetStartLevelLocation () {
			if (levels.ContainsKey (startLevel)) {
				return startLevel;
			}
			if (levels.Count > 0) {
				var first = levels.First ();
				return first.Key;
			}
			// With no levels this returns the stored start level, which may be InvalidLocation.
			return startLevel;
		}
		
		public override byte[] GetDeco() {
			// Throws KeyNotFoundException when the game has no levels.
			return levels [GetStartLevelLocation ()].wireframe;
		}
		
		/// <summary>
		/// Calculates how many blocks are in the game matching a given color
		/// </summary>
		/// <param name="color">The block color</param>
		/// <returns>The number of blocks matching the given color</returns>
		public int TotalBlocksByColor(BlockColor color) {
			var blocks = 0;
			foreach (KeyValuePair<GridLocation, Level> kvp in levels) {
				var lev = kvp.Value;
				blocks += lev.TotalBlocksByColor (color);
			}
			return blocks;
		}
	}
}
