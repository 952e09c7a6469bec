using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaRio {
	/// <summary>
	/// Level holds all levels which contain decorations (blocks, coins, and enemies) and configuration data for everything (orange blocks, pink blocks, white blocks)
	/// </summary>
	[Serializable]
	public sealed class Level : Project {
		/// <summary>
		/// Centre of the 13 by 13 level grid.
		/// </summary>
		public static GridLocation DefaultLocation = new GridLocation (6, 6);	// This is only in here for when constructing the JSON file manually. In actual gameplay this is overridden.
		public static string Filename = "level.json";
		public static string RootDirectory = "Levels";
		public static string SubDirectory = "myLevels";
		public static string DefaultTitle = "My Level";

		/// <summary>
		/// The wireframe of the level, bytes which are parsed and placed into the grid at the given locations.
		/// <br></br>0 blue, 
		/// <br></br>1 gray, 
		/// <br></br>2 gold, 
		/// <br></br>3 green, 
		/// <br></br>4 purple, 
		/// <br></br>5 red, 
		/// <br></br>6 superblock, 
		/// <br></br>7 ?? 
		/// <br></br>8 - EMPTY BLOCK
		/// </summary>
		public GridLocation location;
		/// <summary>
		/// Holds one byte per cell, 13 by 13, read row by row; 8 marks an empty cell.
		/// </summary>
		public byte[] wireframe;

		/// <summary>
		/// The level background separate from the games background. This will be denormalized in the future and stored separately
		/// </summary>
		[NonSerialized]
		public Background levelBackground;
		/// <summary>
		/// -1 means no level background is chosen; OnBeforeSerialize resets it to -1 when there is
		/// no background or accessor.
		/// </summary>
		public int backgroundChoice = -1;

		/// <summary>
		/// All placed Object Definitions for the level. Used for decorations, coins, and decorative keys
		/// </summary>
		[NonSerialized]
		public Dictionary<GridLocation, Project> deco = new Dictionary<GridLocation, Project> ();
		/// <summary>
		/// Configuration Data for special decorations. This is used for locks, keys, and smash blocks
		/// </summary>
		[NonSerialized]
		public Dictionary<GridLocation, ConfigData> configData = new Dictionary<GridLocation, ConfigData> ();
		/// <summary>
		/// A sequential list of the keys of the deco variable. Is null prior to serialization. This list will reflect the order of the deco values.
		/// </summary>
		public List<GridLocation> projectKeys = new List<GridLocation> ();
		/// <summary>
		/// A sequential list of the locale-dependent values of the model definitions of the deco variable. Is null prior to serialization.
		/// </summary>
		public List<int> projectValues = new List<int> ();
		/// <summary>
		/// A list of all values within the configData variable, filtered down to only the orange configuration values
		/// </summary>
		public List<OrangeData> orangeValues = new List<OrangeData> ();
		/// <summary>
		/// A list of all values within the configData variable, filtered down to only the pink configuration values
		/// </summary>
		public List<PinkData> pinkValues = new List<PinkData> ();
		/// <summary>
		/// A list of all values within the configData variable, filtered down to only the white configuration values
		/// </summary>
		public List<WhiteData> whiteValues = new List<WhiteData> ();

		/// <summary>
		/// Constructor for a level taking no parameters
		/// </summary>
		public Level () {
			type = ProjectType.Level;
			id = this.GenerateID ();
			projectPath = MyProjectPath () + "/" + id;
			location = DefaultLocation;		// These three lines are here because a constructor without a level location doesn't normally make sense
			wireframe = AssetUtilities.CreateEmptyWireframe();
		}
		
		/// <summary>
		/// Constructor for the level taking only a wireframe - introrudced for serialization reasons. NOT REALLY TESTED!
		/// </summary>
		/// <param name="blocks">The wirefraem of the level</param>
		public Level (byte[] blocks) {
			type = ProjectType.Level;
			id = this.GenerateID ();
			projectPath = MyProjectPath () + "/" + id;
			location = DefaultLocation; 
			wireframe = blocks;
		}
		
		/// <summary>
		/// The default constructor setting the wireframe and location of the level. This is used for new levels that the hero doesn't play the level.
		/// </summary>
		/// <param name="loc">The grid location of the level in the game's world</param>
		/// <param name="blocks">The wireframe of the level</param>
		public Level (GridLocation loc, byte[] blocks) {
			type = ProjectType.Level;
			id = this.GenerateID ();
			projectPath = MyProjectPath () + "/" + id;
			location = loc;
			wireframe = blocks;
		}
		
		/// <summary>
		/// Constructor taking a json string and constructing a level from that string using the Unity JsonUtility library
		/// </summary>
		/// <param name="s">The Sting json input</param>
		public Level (string s) {
			// Only type is restored; the dictionaries stay empty until OnAfterDeserialize runs,
			// and projectPath is not set.
			JsonUtility.FromJsonOverwrite (s, this);
			type = ProjectType.Level;
		}

		/// <summary>
		/// Prepares a level for conversion of its object definitions to JSON. This method clears the lists needed for serialization and
		/// converts the Dictionary model properties to values used in serialization. This method also resolves the projectID values for
		/// the definitions and fills out the projectKeys, and orangeValues/pinkValues/whiteValues lists
		/// </summary>
		public void OnBeforeSerialize (Locale locale) {
			projectsPre (locale);
			configPre ();
			if (levelBackground != null && Accessor != null) {
				backgroundChoice = Accessor.GetBackgroundChoice (locale, levelBackground.id);
			} else backgroundChoice = -1;
		}
		
		/// <summary>
		/// Sets the levels Object Definitions back into the levels `Dictionary` after deserialization. The `Project.Accessor` is referenced during this step
		/// to find the object definition to place within the dictionary using the object's ID. This method also resolves the configData.
		/// </summary>
		public void OnAfterDeserialize (Locale locale, Side side) {
			projectsPost (locale, side);
			configPost ();

			if (Accessor != null) {
				levelBackground = Accessor.GetLevelBackground (locale, backgroundChoice);
			} else Debug.LogError ("Accessor is Null. Did you setup an AssetManager with the IProjectAccessor Interface?");
		}

		void projectsPre (Locale locale) {
			projectKeys.Clear ();
			projectValues.Clear ();
			foreach (KeyValuePair<GridLocation, Project> kvp in deco) {
				projectKeys.Add (kvp.Key);
				// Only the decoration's index id is stored, so loading needs the same locale and
				// side lookup to get the object back.
				projectValues.Add (kvp.Value.projectIdxID);
			}
		}
		
		void configPre () {
			orangeValues.Clear ();
			whiteValues.Clear ();
			pinkValues.Clear ();
			foreach (KeyValuePair<GridLocation, ConfigData> kvp in configData) {
				var config = kvp.Value;
				// Config entries that are none of the three types are dropped on save.
				if (config is OrangeData) {
					orangeValues.Add (config as OrangeData);
				} else if (config is PinkData) {
					pinkValues.Add (config as PinkData);
				} else if (config is WhiteData) {
					whiteValues.Add (config as WhiteData);
				}
			}
		}

		void projectsPost (Locale locale, Side side) {
			deco = new Dictionary<GridLocation, Project> ();
			// Without an accessor every decoration is lost from the live dictionary, though the
			// saved lists are kept.
			if (Accessor == null) {
				return;
			}
			Dictionary<int, Project> lookup = Accessor.GetProjectLookup (locale, side);
			for (int i = 0; i != Math.Min (projectKeys.Count, projectValues.Count); i++) {
				Project project = null;
				// Ids missing from the lookup are logged and skipped, so that cell falls back to
				// the board default.
				if (lookup.TryGetValue (projectValues [i], out project)) {
					deco.Add (projectKeys [i], project);
				} else {
					Debug.LogError ("Missing Deco Project " + projectValues [i] + " for Locale " + locale + ", key = " + projectKeys [i] + ", locInWorld = " + location + ", side = " + side);
				}
			}
		}
		
		void configPost () {
			configData = new Dictionary<GridLocation, ConfigData> ();
			foreach (OrangeData config in orangeValues) {
				// Keys come from each config's own location; two configs sharing a location throw
				// on Add.
				configData.Add (config.location, config);
			}
			foreach (PinkData config in pinkValues) {
				configData.Add (config.location, config);
			}
			foreach (WhiteData config in whiteValues) {
				configData.Add (config.location, config);
			}
		}
		
		public static string BaseStoragePath() {
			string path = Application.persistentDataPath + "/" + RootDirectory;
			return path;
		}

		public static string MyProjectPath()
		{
			return Project.BaseStoragePath + RootDirectory + "/" + SubDirectory;
		}

		public string ToJSON() {
			return JsonUtility.ToJson(this);
		}
		
		/// <summary>
		/// Applies auto skinning to the level so the decorations reflect the current theme including their properties and
		/// configurations.
		/// </summary>
		/// <param name="themeSkins">The right set of autoskins (light/dark skins)</param>
		public void SetAutoSkin ( Project[][] themeSkins ) {
			AutoSkin.ProcessLevel (this, themeSkins);
		}
		
		/// <summary>
		/// Applies auto skinning to the level while masking the deco properties so the properties don't get updated and kept.
		/// </summary>
		/// <param name="themeSkins">The right set of autoskins (light/dark skins)</param>
		public void SetAutoSkinAndKeepDeco ( Project[][] themeSkins ) {
			AutoSkin.ProcessLevelAndKeepDeco (this, themeSkins);
		}

		
		/// <summary>
		/// Applies the side change to the level by changing the single decoration objects and the configured decorations
		/// </summary>
		/// <param name="themeSkins">The right set of autoskins (light/dark skins)</param>
		/// <param name="enemyMapping">Mapping from old enemy to new enemy in case this is a SmashBlock/KeyBlock/Coin level decoration</param>
		public void ApplySideChange ( Project[][] themeSkins, Dictionary<int, Enemy> enemyMapping ) {
			// Coin skin is fixed at the Island slot of Yellow in the theme skin table.
			var coinSkin = themeSkins [(int)BlockColor.Yellow] [(int)DecoPosition.Island];
			// Walks row by row so idx matches the flat wireframe index; the wireframe must hold at
			// least 169 bytes.
			for (int row = 0, idx = 0; row < 13; row++) {
				for (int col = 0; col < 13; col++, idx++) {
					// walk the board in order - Coin = 2, Enemy = 5
					var b = wireframe [idx];
					if (b == (byte)BlockColor.Yellow) {
						GridLocation l = new GridLocation (col, row);
						deco [l] = coinSkin;
					} else if (b == (byte)BlockColor.Purple) {
						GridLocation l = new GridLocation (col, row);
						Enemy e = null;
						Project p = null;
						// An enemy cell without a deco entry (its id missing at load) is left
						// without one.
						if (deco.TryGetValue (l, out p) && enemyMapping.TryGetValue (p.id, out e)) {
							deco [l] = e;
						} else {
							Debug.LogError ("Enemy mapping failed for id: " + p?.id);
						}
					}
				}
			}
		}
		
		public override byte[] GetDeco() {
			return wireframe;
		}
		
		/// <summary>
		/// Sets the whole wireframe to the given bytes, used mostly for clearing operations since that action alters the whole wireframe quickly
		/// </summary>
		/// <param name="bytes">The constructed wireframe of bytes</param>
		public Level SetWireframe( byte[] bytes ) {
			wireframe = bytes;
			return this;
		}
		
		/// <summary>
		/// Changes the byte value of a wireframe point to a new definition type (block color etc)
		/// </summary>
		/// <param name="loc">The grid location to change in the wireframe</param>
		/// <param name="b">The byte which represents a point in the level wireframe</param>
		public Level SetBlockAtLocation ( GridLocation loc, byte b ) {
			wireframe [Utils.GetFlatIndexFromGridLocation (loc)] = b;
			return this;
		}

		/// <summary>
		/// Sets the Configuration Value to a given location. Sets to overwrite
		/// </summary>
		public Level SetConfigAtLocation (GridLocation loc, ConfigData config) {
			configData [loc] = config;
			return this;
		}

		/// <summary>
		/// This method is used to remove a configuration value soley. This method fails silently if the key doesn't exist.
		/// </summary>
		public Level RemoveConfigAtLocation (GridLocation loc) {
			configData.Remove (loc);
			return this;
		}

		/// <summary>
		/// Sets the level background to the given background
		/// </summary>
		public Level SetBackground ( Background bg ) {
			levelBackground = bg;
			return this;
		}
		
		/// <summary>
		/// Removes the level background, not sure this is realistic but the functionality is there
		/// </summary>
		public Level RemoveBackground () {
			levelBackground = null;
			return this;
		}

		/// <summary>
		/// Levels use the decoration deco dictionary for keeping track of definitions and to resolve a single block board drawing.
		/// This method sets the decoration at a given point to a desired value.
		/// </summary>
		public Level SetDecoAtLocation ( GridLocation loc, Project project ) {
			deco [loc] = project;
			return this;
		}

		/// <summary>
		/// Removes the Level decoration at a given point if it exists. This method hefty fails silently in the case the key doesn't exist for the method to find.
		/// It also destroys any associated configuration values at that location.
		/// </summary>
		public Level RemoveBlockAtLocation (GridLocation loc) {
			deco.Remove (loc);
			RemoveConfigAtLocation (loc);
			wireframe [Utils.GetFlatIndexFromGridLocation (loc)] = (byte)BlockColor.Blank;
			return this;
		}
		
		/// <summary>
		/// Retrieves a type of the definition for the level at the given point. This method is used to filter just the important information about the projectID value which can represent multiple types during deserialization.
		/// </summary>
		/// <param name="loc">The given location of the deco</param>
		/// <returns>The project model which matches the stored projectID value</returns>
		public Type GetProjectModelAtLocation( GridLocation loc ) {
			return deco[loc].GetType();
		}
		
		/// <summary>
		/// Retrieves the definition for the level at the given point. There are two overloads to this method to allow for instantiations to be edited before being placed into a block.
		/// </summary>
		/// <param name="loc">The given location of the deco</param>
		/// <returns>The project model which matches the stored projectID value, or the board decoration if the deco[loc] couldn't be found</returns>
		public Project GetProjectAtLocation (GridLocation loc) {
			Project obj = null;
			if (deco.TryGetValue (loc, out obj)) {
				return obj;
			} else {
				var block = wireframe [Utils.GetFlatIndexFromGridLocation (loc)];
				// Cells without a placed decoration fall back to the default board for their byte
				// value.
				obj = AssetUtilities.DefaultBoards [block];
				return obj;
			}
		}
		
		/// <summary>
		/// Determines if a block exists at a given location in the level wireframe
		/// </summary>
		/// <returns><c>true</c> if the wireframe wireframe/c> exists at the location; otherwise, <c>false</c>.</returns>
		/// <param name="loc">The location to check for the block</param>
		public bool BlockExistsAtLocation (GridLocation loc) {
			var b = wireframe [Utils.GetFlatIndexFromGridLocation (loc)];
			return b != (byte)BlockColor.Blank;
		}

		/// <summary>
		/// Calculates how many blocks are in the level matching a given color
		/// </summary>
		/// <param name="color">The block color</param>
		/// <returns>The number of blocks matching the given color</returns>
		public int TotalBlocksByColor(BlockColor color) {
			var blocks = 0;
			for (int i = 0; i < wireframe.Length; i++) {
				if (wireframe[i] == (byte)color) {
					blocks++;
				}
			}
			return blocks;
		}
	}
}
