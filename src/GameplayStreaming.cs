/*
 * Streams tiles and level backgrounds around a camera over a 169 by 169 tile world, which is a 13
 * by 13 grid of levels of 13 by 13 tiles each. Initialize allocates the buffers and the sorted
 * search orders, and SetWorldTileData or SetNewLevelTileData fills worldTileData from level
 * wireframes. Each frame, Update either despawns tiles that left the unload window or, through
 * ProcessStreaming, spawns pooled tiles near the camera and then unloads or loads backgrounds.
 * Tile state passes through mapState: a loaded stateful tile reads its saved state and writes its
 * changes back.
 */
using System;
using System.Collections.Generic;
using GarvaRio;
using UnityEngine;

public class GameplayStreaming : MonoBehaviour
{
	/// <summary>
	/// Live tiles keyed by TileData.streamingIndex; LoadTile adds entries, UnloadTile removes them
	/// and Reset empties the map.
	/// </summary>
	private Dictionary<WorldPos2D, Tile> _tiles;

	private int _numTilesToLoad;

	private int _numTilesToUnload;

	[SerializeField]
	private int _loadBufferSize;

	[SerializeField]
	private int _unloadBufferSize;

	private TileData[] _tileDataToLoad;

	private Tile[] _tilesToUnload;

	/// <summary>
	/// Counts Update calls between unload scans; see FindTilesToUnload.
	/// </summary>
	private int _tileUnloadFrameCounter;

	[SerializeField]
	private int _tileUnloadFrameInterval;

	[SerializeField]
	private int _unloadTileSpanX;

	[SerializeField]
	private int _unloadTileSpanY;

	private float _unloadTileHalfSpanX;

	private float _unloadTileHalfSpanY;

	[SerializeField]
	private int _tileSpanX;

	[SerializeField]
	private int _tileSpanY;

	[SerializeField]
	private int _tileSearchOffsetX;

	[SerializeField]
	private int _tileSearchOffsetY;

	/// <summary>
	/// Tile offsets from the camera tile, in sorted order, visited by FindTilesToLoad.
	/// </summary>
	private WorldPos2D[] _tileSearchOffsets;

	private Transform _worldWrapper;

	private Transform _streamingCamera;

	private Game _game;

	[Header("Backgrounds")]
	public int backgroundPositionsWidth;

	public int backgroundPositionsHeight;

	public Dictionary<WorldPos2D, LevelBackground> backgrounds;

	private List<WorldPos2D> _backgroundsToLoad;

	/// <summary>
	/// Static, so all instances share it and each Initialize call rebuilds it.
	/// </summary>
	private static WorldPos2D[] BackgroundPositions;

	public int bkgdLoadBufferSize;

	/// <summary>
	/// Scratch array of level keys to remove, sized by _unloadBufferSize; its length caps how many
	/// backgrounds unload in one call.
	/// </summary>
	public WorldPos2D[] backgroundsToDespawn;

	public TileData[,] worldTileData { get; private set; }

	public IMapState mapState { get; private set; }

	public float unloadBkgdMaxDistX { get; private set; }

	public float unloadBkgdMaxDistY { get; private set; }

	/// <summary>
	/// Must run before the other methods, since it allocates every buffer they index. Offsets span
	/// _tileSpanX by _tileSpanY around the camera, shifted by the search offsets: with _tileSpanX 5
	/// and _tileSearchOffsetX 0, x runs from -2 to 2. Background positions are built the same way
	/// without a shift. Both arrays are sorted by WorldPos2D.CompareDistanceToOrigin, which sets
	/// the order they are visited in.
	/// </summary>
	public void Initialize(Transform worldWrapperTransform, Transform streamingCameraTransform)
	{
		_worldWrapper = worldWrapperTransform;
		_streamingCamera = streamingCameraTransform;
		_tiles = new Dictionary<WorldPos2D, Tile>(512);
		worldTileData = new TileData[169, 169];
		mapState = new MapState();
		_tileDataToLoad = new TileData[_loadBufferSize];
		_tilesToUnload = new Tile[_unloadBufferSize];
		_unloadTileHalfSpanX = _unloadTileSpanX * 0.5f;
		_unloadTileHalfSpanY = _unloadTileSpanY * 0.5f;
		_tileSearchOffsets = new WorldPos2D[_tileSpanX * _tileSpanY];
		int row = 0;
		int index = 0;
		while (row < _tileSpanY)
		{
			for (int i = 0; i < _tileSpanX; i++)
			{
				_tileSearchOffsets[index] = new WorldPos2D(i - Mathf.FloorToInt(_tileSpanX * 0.5f) + _tileSearchOffsetX, row - Mathf.FloorToInt(_tileSpanY * 0.5f) + _tileSearchOffsetY);
				index++;
			}
			row++;
		}
		Array.Sort(_tileSearchOffsets, (WorldPos2D s1, WorldPos2D s2) => s1.CompareDistanceToOrigin(s2));
		backgrounds = new Dictionary<WorldPos2D, LevelBackground>(16);
		BackgroundPositions = new WorldPos2D[backgroundPositionsWidth * backgroundPositionsHeight];
		for (int j = 0; j < backgroundPositionsHeight; j++)
		{
			for (int k = 0; k < backgroundPositionsWidth; k++)
			{
				BackgroundPositions[j * backgroundPositionsWidth + k] = new WorldPos2D(k - Mathf.FloorToInt(backgroundPositionsWidth / 2f), j - Mathf.FloorToInt(backgroundPositionsHeight / 2f));
			}
		}
		Array.Sort(BackgroundPositions, (WorldPos2D s1, WorldPos2D s2) => s1.CompareDistanceToOrigin(s2));
		// Background unload distance in levels; with a width of 3 it is 1.5, so a background two
		// levels away horizontally is dropped.
		unloadBkgdMaxDistX = backgroundPositionsWidth / 2f;
		unloadBkgdMaxDistY = backgroundPositionsHeight / 2f;
		_backgroundsToLoad = new List<WorldPos2D>(bkgdLoadBufferSize);
		backgroundsToDespawn = new WorldPos2D[_unloadBufferSize];
		base.enabled = true;
	}

	/// <summary>
	/// Rebuilds the whole world from the game's levels: it clears every cell, despawns all live
	/// tiles, then writes each level's 13 by 13 block. It also stores the game, whose locale
	/// GetDefaultTileType reads, so it must run before SetNewLevelTileData.
	/// </summary>
	public void SetWorldTileData(Game game)
	{
		_game = game;
		ClearTileData();
		Reset();
		foreach (KeyValuePair<GridLocation, Level> pair in _game.levels)
		{
			GridLocation key = pair.Key;
			Level level = pair.Value;
			// Level (c, r) covers world x c*13 to c*13+12 and y r*13 to r*13+12, and the wireframe
			// is read row by row, so index equals row*13+column. Example: level (2, 1) puts
			// wireframe[14] at world (27, 14).
			int firstX = key.c * 13;
			int firstY = key.r * 13;
			int row = 0;
			int y = firstY;
			int index = 0;
			while (row < 13)
			{
				int column = 0;
				int x = firstX;
				while (column < 13)
				{
					byte b = level.wireframe[index];
					if ((BlockColor)b == BlockColor.Blank)
					{
						worldTileData[x, y] = null;
					}
					else
					{
						ConfigData dataForTile = null;
						TileType tileType = TileType.Empty;
						Project project = null;
						int zRotation = 0;
						// Per-cell config data decides the tile type when present; otherwise the
						// wireframe byte alone decides it through GetDefaultTileType.
						if (level.configData.TryGetValue(new GridLocation(column, row), out dataForTile))
						{
							tileType = ConfigData.GetTileTypeForConfigData(dataForTile, (BlockColor)b, game.locale);
						}
						else
						{
							tileType = GetDefaultTileType(b);
						}
						// Cells whose config is PinkData show the theme's crate project in place
						// of the level's project.
						if (dataForTile is PinkData)
						{
							project = _game.GetTheme().crate;
						}
						else
						{
							project = level.GetProjectAtLocation(new GridLocation(column, row));
						}
						// Air jets take a z rotation from their type; every other type keeps 0.
						switch (tileType)
						{
						case TileType.AirJetLeft:
							zRotation = 90;
							break;
						case TileType.AirJetDown:
							zRotation = 180;
							break;
						case TileType.AirJetRight:
							zRotation = 270;
							break;
						}
						worldTileData[x, y] = new TileData(tileType, project, x, y, zRotation, dataForTile);
					}
					column++;
					x++;
					index++;
				}
				row++;
				y++;
			}
		}
	}

	/// <summary>
	/// Rewrites only one level's block, using default tile types, zero rotation and no config,
	/// after Reset despawns everything; cells of other levels keep their data.
	/// </summary>
	public void SetNewLevelTileData(Level level)
	{
		Reset();
		int firstX = level.location.c * 13;
		int firstY = level.location.r * 13;
		int row = 0;
		int y = firstY;
		int index = 0;
		while (row < 13)
		{
			int column = 0;
			int x = firstX;
			while (column < 13)
			{
				byte b = level.wireframe[index];
				if ((BlockColor)b == BlockColor.Blank)
				{
					worldTileData[x, y] = null;
				}
				else
				{
					Project projectAtLocation = level.GetProjectAtLocation(new GridLocation(column, row));
					worldTileData[x, y] = new TileData(GetDefaultTileType(b), projectAtLocation, x, y, 0, null);
				}
				column++;
				x++;
				index++;
			}
			row++;
			y++;
		}
	}

	/// <summary>
	/// Maps a raw wireframe byte to a tile type; 4 becomes Ice when the game locale is HothA and
	/// Water otherwise, and any value above 7 becomes Empty.
	/// </summary>
	private TileType GetDefaultTileType(byte b)
	{
		switch (b)
		{
		case 0:
			return TileType.Hazard;
		case 1:
			return TileType.Destructible;
		case 2:
			return TileType.Coin;
		case 3:
			return TileType.Terrain;
		case 4:
			if (_game.locale == Locale.HothA)
			{
				return TileType.Ice;
			}
			return TileType.Water;
		case 5:
			return TileType.EnemyT1;
		case 6:
			return TileType.PowerupHealth;
		case 7:
			return TileType.Story;
		default:
			return TileType.Empty;
		}
	}

	public void ClearTileData()
	{
		for (int i = 0; i < 169; i++)
		{
			for (int j = 0; j < 169; j++)
			{
				worldTileData[i, j] = null;
			}
		}
	}

	/// <summary>
	/// Despawns every live tile and background, empties all buffers and clears the saved tile
	/// state. All stored data gets shouldRespawn set again, so cells dropped by
	/// TryUnloadTileAtLocation can reload. Clearing hasBeenLoadedOnce lets enemies near the camera
	/// spawn again.
	/// </summary>
	public void Reset()
	{
		mapState.Clear();
		foreach (KeyValuePair<WorldPos2D, Tile> pair in _tiles)
		{
			Tile tile = pair.Value;
			tile.data.shouldRespawn = true;
			tile.data.isLoaded = false;
			tile.Despawn();
		}
		_tiles.Clear();
		foreach (LevelBackground background in backgrounds.Values)
		{
			background.Despawn();
		}
		_backgroundsToLoad.Clear();
		backgrounds.Clear();
		Array.Clear(_tilesToUnload, 0, _tilesToUnload.Length);
		_numTilesToUnload = 0;
		_tileUnloadFrameCounter = 0;
		Array.Clear(_tileDataToLoad, 0, _tileDataToLoad.Length);
		_numTilesToLoad = 0;
		int width = worldTileData.GetLength(0);
		int height = worldTileData.GetLength(1);
		for (int i = 0; i < height; i++)
		{
			for (int j = 0; j < width; j++)
			{
				TileData tileData = worldTileData[j, i];
				if (tileData != null)
				{
					tileData.shouldRespawn = true;
					tileData.hasBeenLoadedOnce = false;
				}
			}
		}
	}

	/// <summary>
	/// Assigns the new project to the stored data, then drops the live tile with shouldRespawn
	/// false, so FindTilesToLoad skips that cell until Reset sets the flag again.
	/// </summary>
	public void DecorateTileAtLocation(Level level, GridLocation locInLevel, Project p)
	{
		WorldPos2D location = new WorldPos2D(level.location.c * 13 + locInLevel.c, level.location.r * 13 + locInLevel.r);
		TileData tileData = worldTileData[location.x, location.y];
		tileData.project = p;
		TryUnloadTileAtLocation(location);
	}

	/// <summary>
	/// Unloads the live tile first so it stops using the data being replaced; an Empty type clears
	/// the cell to null.
	/// </summary>
	public void UpdateTileAtLocation(TileType type, Project p, WorldPos2D location, int zRotation, ConfigData config)
	{
		TryUnloadTileAtLocation(location);
		worldTileData[location.x, location.y] = ((type != TileType.Empty) ? new TileData(type, p, location.x, location.y, zRotation, config) : null);
	}

	/// <summary>
	/// Updates both the stored data, so a later reload keeps the project, and the given tile's
	/// renderer, which must be a TileRenderer.
	/// </summary>
	public void UpdateTileProjectAtLocationRuntime(Tile t, WorldPos2D location, Project p)
	{
		worldTileData[location.x, location.y].project = p;
		((TileRenderer)t.renderer).SetProject(p);
	}

	/// <summary>
	/// Works like the overload above but looks the tile up in _tiles; when the cell has no live
	/// tile it only logs an error and leaves the data unchanged.
	/// </summary>
	public void UpdateTileProjectAtLocationRuntime(WorldPos2D location, Project p)
	{
		Tile tile;
		if (_tiles.TryGetValue(location, out tile))
		{
			worldTileData[location.x, location.y].project = p;
			((TileRenderer)tile.renderer).SetProject(p);
		}
		else
		{
			UnityEngine.Debug.LogError("Could not set project at location");
		}
	}

	/// <summary>
	/// When an unload scan finds tiles, unloading takes the whole frame, so loading and background
	/// work wait for a later frame.
	/// </summary>
	private void Update()
	{
		if (FindTilesToUnload())
		{
			UnloadTiles();
		}
		else
		{
			ProcessStreaming();
		}
	}

	/// <summary>
	/// Tiles load first. Background loading is skipped on any call in which some background was
	/// unloaded.
	/// </summary>
	public void ProcessStreaming()
	{
		FindTilesToLoad();
		LoadAndRenderTiles();
		if (!unloadBackgrounds())
		{
			findBackgroundsToLoad();
			loadAndRenderBackgrounds();
		}
	}

	/// <summary>
	/// Truncates the position to a tile key and, if that tile is live with a TileRenderer,
	/// refreshes it and turns its collider on.
	/// </summary>
	public void ForcePreciseCollisionEnable(Vector2 position)
	{
		Tile tile;
		if (!_tiles.TryGetValue(new WorldPos2D((int)position.x, (int)position.y), out tile))
		{
			return;
		}
		TileRenderer tileRenderer = tile.renderer as TileRenderer;
		if (!(tileRenderer == null))
		{
			tileRenderer.Refresh();
			tileRenderer.ActivateCollider();
		}
	}

	/// <summary>
	/// Walks the offsets in sorted order from the camera tile and queues data that exists, is not
	/// loaded and may respawn. It stops at _loadBufferSize entries, and the rest wait for a later
	/// frame.
	/// </summary>
	private void FindTilesToLoad()
	{
		Vector3 cameraPosition = _worldWrapper.InverseTransformPoint(_streamingCamera.position);
		// The cast truncates toward zero, so a local x of 3.9 maps to tile 3.
		WorldPos2D cameraTile = new WorldPos2D((int)cameraPosition.x, (int)cameraPosition.y);
		Vector2 cameraPoint = new Vector2(cameraTile.x, cameraTile.y);
		for (int i = 0; i < _tileSearchOffsets.Length && _numTilesToLoad < _loadBufferSize; i++)
		{
			WorldPos2D offset = _tileSearchOffsets[i];
			WorldPos2D tilePosition = new WorldPos2D(offset.x + cameraTile.x, offset.y + cameraTile.y);
			// Cells outside 0 to 168 on either axis lie off the world grid.
			if (tilePosition.x < 0 || tilePosition.x > 168 || tilePosition.y < 0 || tilePosition.y > 168)
			{
				continue;
			}
			TileData tileData = worldTileData[tilePosition.x, tilePosition.y];
			if (tileData == null || tileData.isLoaded || !tileData.shouldRespawn)
			{
				continue;
			}
			if (tileData.type == TileType.EnemyT1)
			{
				Vector2 tilePoint = new Vector2(tilePosition.x, tilePosition.y);
				// A sqrMagnitude below 169 means closer than 13 tiles. Example: an enemy 10 tiles
				// right of the camera gives 100, so once it has loaded it stays away until the
				// camera is at least 13 tiles off or Reset runs.
				if ((cameraPoint - tilePoint).sqrMagnitude < 169f && tileData.hasBeenLoadedOnce)
				{
					continue;
				}
			}
			tileData.hasBeenLoadedOnce = true;
			_tileDataToLoad[_numTilesToLoad++] = tileData;
		}
	}

	private void LoadAndRenderTiles()
	{
		for (int i = 0; i < _numTilesToLoad; i++)
		{
			LoadTile(_tileDataToLoad[i]);
		}
		_numTilesToLoad = 0;
	}

	/// <summary>
	/// Takes a pooled tile for the type, places it from the data and records it under
	/// streamingIndex. A stateful tile reads its saved state from mapState and gets a handler that
	/// writes later changes back; UnloadTile removes that handler.
	/// </summary>
	private void LoadTile(TileData tileData)
	{
		Tile tile = TilePool.Instance.Spawn(tileData.type);
		tile.data = tileData;
		tile.transform.localPosition = tileData.position;
		tile.transform.localRotation = tileData.rotation;
		tile.renderer.transform.localRotation = tileData.counterRotation;
		tileData.isLoaded = true;
		tile.SetProject(tileData.project);
		_tiles[tileData.streamingIndex] = tile;
		if (tile is IHaveState hasState)
		{
			hasState.stateIdentifier = tileData.streamingIndex.GetPosition();
			hasState.SetState(mapState.GetStateData(hasState.stateIdentifier));
			hasState.onStateChanged += onTileStateChanged;
		}
	}

	/// <summary>
	/// Scans only when the counter reaches _tileUnloadFrameInterval: with an interval of 2 the
	/// calls go false, false, scan, so one call in three scans. It only collects tiles, up to
	/// _unloadBufferSize, because UnloadTile removes entries from _tiles, which cannot change while
	/// the enumerator is open.
	/// </summary>
	private bool FindTilesToUnload()
	{
		if (_tileUnloadFrameCounter++ < _tileUnloadFrameInterval)
		{
			return false;
		}
		_tileUnloadFrameCounter = 0;
		Vector3 cameraPosition = _worldWrapper.InverseTransformPoint(_streamingCamera.position);
		Dictionary<WorldPos2D, Tile>.Enumerator enumerator = _tiles.GetEnumerator();
		while (enumerator.MoveNext() && _numTilesToUnload < _unloadBufferSize)
		{
			Tile tile = enumerator.Current.Value;
			Vector3 localPosition = tile.transform.localPosition;
			// Example: with _unloadTileSpanX 20 the half span is 10, so a tile at x 110 with the
			// camera at x 100 is unloaded.
			if (Mathf.Abs(localPosition.x - cameraPosition.x) >= _unloadTileHalfSpanX || Mathf.Abs(localPosition.y - cameraPosition.y) >= _unloadTileHalfSpanY)
			{
				_tilesToUnload[_numTilesToUnload++] = tile;
			}
		}
		return _numTilesToUnload > 0;
	}

	private void UnloadTiles()
	{
		for (int i = 0; i < _numTilesToUnload; i++)
		{
			UnloadTile(_tilesToUnload[i], shouldRespawn: true);
		}
		_numTilesToUnload = 0;
	}

	/// <summary>
	/// Unloads with shouldRespawn false so streaming does not bring the tile back by itself.
	/// </summary>
	private void TryUnloadTileAtLocation(WorldPos2D location)
	{
		Tile tile = null;
		if (_tiles.TryGetValue(location, out tile))
		{
			UnloadTile(tile, shouldRespawn: false);
		}
	}

	/// <summary>
	/// Unsubscribes the handler added in LoadTile, removes the entry from _tiles, marks the data
	/// unloaded with the given respawn flag, then calls Despawn.
	/// </summary>
	public void UnloadTile(Tile tile, bool shouldRespawn)
	{
		if (tile is IHaveState hasState)
		{
			hasState.onStateChanged -= onTileStateChanged;
		}
		_tiles.Remove(tile.data.streamingIndex);
		tile.data.shouldRespawn = shouldRespawn;
		tile.data.isLoaded = false;
		tile.Despawn();
	}

	private void onTileStateChanged(IHaveState hasState)
	{
		mapState.AddStateData(hasState.stateIdentifier, hasState.GetState());
	}

	/// <summary>
	/// Writes state straight to mapState; a tile loaded later whose stateIdentifier matches reads
	/// it in LoadTile.
	/// </summary>
	public void SetTileState(int stateIdentifier, byte state)
	{
		mapState.AddStateData(stateIdentifier, state);
	}

	/// <summary>
	/// Finds levels near the camera's level, (floor(x/13), floor(y/13)), that have a background and
	/// are neither queued nor shown, stopping at bkgdLoadBufferSize. Positions are clamped to 0 to
	/// 12, so near a world edge several offsets hit the same level, and the Contains checks keep it
	/// from being queued twice.
	/// </summary>
	private void findBackgroundsToLoad()
	{
		Vector3 cameraPosition = _worldWrapper.InverseTransformPoint(_streamingCamera.position);
		WorldPos2D cameraLevel = new WorldPos2D(Mathf.FloorToInt(cameraPosition.x / 13f), Mathf.FloorToInt(cameraPosition.y / 13f));
		for (int i = 0; i < BackgroundPositions.Length; i++)
		{
			WorldPos2D levelLocation = new WorldPos2D(Mathf.Clamp(BackgroundPositions[i].x + cameraLevel.x, 0, 12), Mathf.Clamp(BackgroundPositions[i].y + cameraLevel.y, 0, 12));
			Level level = null;
			_game.levels.TryGetValue(new GridLocation(levelLocation.x, levelLocation.y), out level);
			if (level == null || level.levelBackground == null || _backgroundsToLoad.Contains(levelLocation) || backgrounds.ContainsKey(levelLocation))
			{
				continue;
			}
			_backgroundsToLoad.Add(levelLocation);
			if (_backgroundsToLoad.Count >= bkgdLoadBufferSize)
			{
				break;
			}
		}
	}

	private void loadAndRenderBackgrounds()
	{
		for (int i = 0; i < _backgroundsToLoad.Count; i++)
		{
			loadBackground(_backgroundsToLoad[i]);
		}
		_backgroundsToLoad.Clear();
	}

	private void loadBackground(WorldPos2D levelLocation)
	{
		Level level = _game.levels[new GridLocation(levelLocation.x, levelLocation.y)];
		LevelBackground levelBackground = LevelBackgroundPool.Instance.Spawn();
		levelBackground.InitForLevel(level);
		levelBackground.transform.SetParent(_worldWrapper);
		levelBackground.transform.SetAsFirstSibling();
		// Centers the background on its level: level 0 gives 0.5*13-0.5 = 6, the middle of tiles 0
		// to 12.
		levelBackground.transform.localPosition = new Vector3((levelLocation.x + 0.5f) * 13f - 0.5f, (levelLocation.y + 0.5f) * 13f - 0.5f, 0.5f);
		backgrounds[levelLocation] = levelBackground;
	}

	/// <summary>
	/// Despawns backgrounds more than unloadBkgdMaxDistX or unloadBkgdMaxDistY levels from the
	/// camera's level, at most backgroundsToDespawn.Length per call. Keys are removed after the
	/// loop because the dictionary cannot change while it is enumerated. A true result tells
	/// ProcessStreaming to skip loading on this call.
	/// </summary>
	private bool unloadBackgrounds()
	{
		Vector3 cameraPosition = _worldWrapper.InverseTransformPoint(_streamingCamera.position);
		int count = 0;
		foreach (KeyValuePair<WorldPos2D, LevelBackground> background in backgrounds)
		{
			LevelBackground value = background.Value;
			WorldPos2D key = background.Key;
			if (count < backgroundsToDespawn.Length && (Mathf.Abs(key.x - Mathf.FloorToInt(cameraPosition.x / 13f)) > unloadBkgdMaxDistX || Mathf.Abs(key.y - Mathf.FloorToInt(cameraPosition.y / 13f)) > unloadBkgdMaxDistY))
			{
				backgroundsToDespawn[count++] = key;
				value.Despawn();
			}
		}
		for (int i = 0; i < count; i++)
		{
			backgrounds.Remove(backgroundsToDespawn[i]);
		}
		return count > 0;
	}

	public bool GetTile(WorldPos2D key, out Tile tile)
	{
		return _tiles.TryGetValue(key, out tile);
	}

	/// <summary>
	/// Reports whether the cell lies on the 169 by 169 grid and holds tile data; it does not check
	/// whether a tile is live.
	/// </summary>
	public bool TileExists(int x, int y)
	{
		if (x < 0 || x > 168)
		{
			return false;
		}
		if (y < 0 || y > 168)
		{
			return false;
		}
		if (worldTileData[x, y] == null)
		{
			return false;
		}
		return true;
	}
}
