using System;
using System.Collections.Generic;
using GarvaRio;
using UnityEngine;

public class GameplayStreaming : MonoBehaviour
{
	private Dictionary<WorldPos2D, Tile> _tiles;

	private int _numTilesToLoad;

	private int _numTilesToUnload;

	[SerializeField]
	private int _loadBufferSize;

	[SerializeField]
	private int _unloadBufferSize;

	private TileData[] _tileDataToLoad;

	private Tile[] _tilesToUnload;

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

	private WorldPos2D[] _tileSearchOffsets;

	private Transform _worldWrapper;

	private Transform _streamingCamera;

	private Game _game;

	[Header("Backgrounds")]
	public int backgroundPositionsWidth;

	public int backgroundPositionsHeight;

	public Dictionary<WorldPos2D, LevelBackground> backgrounds;

	private List<WorldPos2D> _backgroundsToLoad;

	private static WorldPos2D[] BackgroundPositions;

	public int bkgdLoadBufferSize;

	public WorldPos2D[] backgroundsToDespawn;

	public TileData[,] worldTileData { get; private set; }

	public IMapState mapState { get; private set; }

	public float unloadBkgdMaxDistX { get; private set; }

	public float unloadBkgdMaxDistY { get; private set; }

	/// <summary>
	/// Must run before any other member; it sizes the load and unload buffers from the serialized
	/// fields and builds the search offsets. A width of 5 gives background offsets -2..2.
	/// </summary>
	public void Initialize(Transform worldWrapperTransform, Transform streamingCameraTransform)
	{
		_worldWrapper = worldWrapperTransform;
		_streamingCamera = streamingCameraTransform;
		_tiles = new Dictionary<WorldPos2D, Tile>(512);
		// 169 is 13 levels of 13 tiles per side, so valid tile coordinates run 0..168 on each
		// axis.
		worldTileData = new TileData[169, 169];
		mapState = new MapState();
		_tileDataToLoad = new TileData[_loadBufferSize];
		_tilesToUnload = new Tile[_unloadBufferSize];
		_unloadTileHalfSpanX = (float)_unloadTileSpanX * 0.5f;
		_unloadTileHalfSpanY = (float)_unloadTileSpanY * 0.5f;
		_tileSearchOffsets = new WorldPos2D[_tileSpanX * _tileSpanY];
		int num = 0;
		int num2 = 0;
		while (num < _tileSpanY)
		{
			for (int i = 0; i < _tileSpanX; i++)
			{
				_tileSearchOffsets[num2] = new WorldPos2D(i - Mathf.FloorToInt((float)_tileSpanX * 0.5f) + _tileSearchOffsetX, num - Mathf.FloorToInt((float)_tileSpanY * 0.5f) + _tileSearchOffsetY);
				num2++;
			}
			num++;
		}
		// Sorting by distance to the origin makes tile loading work outward from the camera. When
		// the load buffer fills, the nearest missing tiles are the ones taken.
		Array.Sort(_tileSearchOffsets, (WorldPos2D s1, WorldPos2D s2) => s1.CompareDistanceToOrigin(s2));
		backgrounds = new Dictionary<WorldPos2D, LevelBackground>(16);
		BackgroundPositions = new WorldPos2D[backgroundPositionsWidth * backgroundPositionsHeight];
		for (int j = 0; j < backgroundPositionsHeight; j++)
		{
			for (int k = 0; k < backgroundPositionsWidth; k++)
			{
				BackgroundPositions[j * backgroundPositionsWidth + k] = new WorldPos2D(k - Mathf.FloorToInt((float)backgroundPositionsWidth / 2f), j - Mathf.FloorToInt((float)backgroundPositionsHeight / 2f));
			}
		}
		Array.Sort(BackgroundPositions, (WorldPos2D s1, WorldPos2D s2) => s1.CompareDistanceToOrigin(s2));
		unloadBkgdMaxDistX = (float)backgroundPositionsWidth / 2f;
		unloadBkgdMaxDistY = (float)backgroundPositionsHeight / 2f;
		_backgroundsToLoad = new List<WorldPos2D>(bkgdLoadBufferSize);
		backgroundsToDespawn = new WorldPos2D[_unloadBufferSize];
		base.enabled = true;
	}

	/// <summary>
	/// Rebuilds every level's tiles from its wireframe. Reset runs first so no spawned tile keeps
	/// pointing at data about to be replaced.
	/// </summary>
	public void SetWorldTileData(Game game)
	{
		_game = game;
		ClearTileData();
		Reset();
		foreach (KeyValuePair<GridLocation, Level> level in _game.levels)
		{
			GridLocation key = level.Key;
			Level value = level.Value;
			// Level column and row map to a 13x13 block of world tiles. Level (2,1) covers x
			// 26..38 and y 13..25.
			int num = key.c * 13;
			int num2 = key.r * 13;
			int num3 = 0;
			int num4 = num2;
			int num5 = 0;
			while (num3 < 13)
			{
				int num6 = 0;
				int num7 = num;
				while (num6 < 13)
				{
					byte b = value.wireframe[num5];
					// Wireframe value 8 leaves the cell empty. Other values become tiles, with
					// per-cell config data taking precedence over the default mapping.
					if (b == 8)
					{
						worldTileData[num7, num4] = null;
					}
					else
					{
						ConfigData dataForTile = null;
						TileType tileType = TileType.Empty;
						Project project = null;
						int num8 = 0;
						if (value.configData.TryGetValue(new GridLocation(num6, num3), out dataForTile))
						{
							tileType = ConfigData.GetTileTypeForConfigData(dataForTile, (BlockColor)b, game.locale);
						}
						else
						{
							tileType = GetDefaultTileType(b);
						}
						// Cells whose config is PinkData always use the theme's crate project
						// instead of the level's project at that cell.
						if (dataForTile is PinkData)
						{
							project = _game.GetTheme().crate;
						}
						else
						{
							project = value.GetProjectAtLocation(new GridLocation(num6, num3));
						}
						// Air jets get a fixed z rotation from their direction. Every other type
						// keeps 0.
						switch (tileType)
						{
						case TileType.AirJetLeft:
							num8 = 90;
							break;
						case TileType.AirJetDown:
							num8 = 180;
							break;
						case TileType.AirJetRight:
							num8 = 270;
							break;
						}
						worldTileData[num7, num4] = new TileData(tileType, project, num7, num4, num8, dataForTile);
					}
					num6++;
					num7++;
					num5++;
				}
				num3++;
				num4++;
			}
		}
	}

	/// <summary>
	/// Fills only this level's 13x13 block, with default tile types and no config data. Tiles in
	/// other levels keep their current data.
	/// </summary>
	public void SetNewLevelTileData(Level level)
	{
		Reset();
		int num = level.location.c * 13;
		int num2 = level.location.r * 13;
		int num3 = 0;
		int num4 = num2;
		int num5 = 0;
		while (num3 < 13)
		{
			int num6 = 0;
			int num7 = num;
			while (num6 < 13)
			{
				byte b = level.wireframe[num5];
				if (b == 8)
				{
					worldTileData[num7, num4] = null;
				}
				else
				{
					Project projectAtLocation = level.GetProjectAtLocation(new GridLocation(num6, num3));
					worldTileData[num7, num4] = new TileData(GetDefaultTileType(b), projectAtLocation, num7, num4, 0, null);
				}
				num6++;
				num7++;
				num5++;
			}
			num3++;
			num4++;
		}
	}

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
	/// Despawns every live tile and background and empties both load queues. The tile data stays,
	/// but each entry is marked to respawn and to count as never loaded.
	/// </summary>
	public void Reset()
	{
		mapState.Clear();
		foreach (KeyValuePair<WorldPos2D, Tile> tile in _tiles)
		{
			Tile value = tile.Value;
			value.data.shouldRespawn = true;
			value.data.isLoaded = false;
			value.Despawn();
		}
		_tiles.Clear();
		foreach (LevelBackground value2 in backgrounds.Values)
		{
			value2.Despawn();
		}
		_backgroundsToLoad.Clear();
		backgrounds.Clear();
		Array.Clear(_tilesToUnload, 0, _tilesToUnload.Length);
		_numTilesToUnload = 0;
		_tileUnloadFrameCounter = 0;
		Array.Clear(_tileDataToLoad, 0, _tileDataToLoad.Length);
		_numTilesToLoad = 0;
		int length = worldTileData.GetLength(0);
		int length2 = worldTileData.GetLength(1);
		for (int i = 0; i < length2; i++)
		{
			for (int j = 0; j < length; j++)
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

	public void DecorateTileAtLocation(Level level, GridLocation locInLevel, Project p)
	{
		// Converts a position inside the level to a world tile position. The cell must already
		// hold tile data here, or this throws.
		WorldPos2D location = new WorldPos2D(level.location.c * 13 + locInLevel.c, level.location.r * 13 + locInLevel.r);
		TileData tileData = worldTileData[location.x, location.y];
		tileData.project = p;
		// Unloads without respawn. Because shouldRespawn ends up false, this tile is skipped by
		// later load passes.
		TryUnloadTileAtLocation(location);
	}

	public void UpdateTileAtLocation(TileType type, Project p, WorldPos2D location, int zRotation, ConfigData config)
	{
		// Removes the live tile before replacing its data, so the old tile's data reference
		// doesn't outlive the swap. Empty stores null.
		TryUnloadTileAtLocation(location);
		worldTileData[location.x, location.y] = ((type != TileType.Empty) ? new TileData(type, p, location.x, location.y, zRotation, config) : null);
	}

	public void UpdateTileProjectAtLocationRuntime(Tile t, WorldPos2D location, Project p)
	{
		worldTileData[location.x, location.y].project = p;
		((TileRenderer)t.renderer).SetProject(p);
	}

	public void UpdateTileProjectAtLocationRuntime(WorldPos2D location, Project p)
	{
		Tile value;
		if (_tiles.TryGetValue(location, out value))
		{
			worldTileData[location.x, location.y].project = p;
			((TileRenderer)value.renderer).SetProject(p);
		}
		else
		{
			UnityEngine.Debug.LogError("Could not set project at location");
		}
	}

	/// <summary>
	/// A frame that unloads any tiles skips all loading, including backgrounds. This spreads the
	/// work over frames.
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

	public void ForcePreciseCollisionEnable(Vector2 position)
	{
		Tile value;
		if (!_tiles.TryGetValue(new WorldPos2D((int)position.x, (int)position.y), out value))
		{
			return;
		}
		TileRenderer tileRenderer = value.renderer as TileRenderer;
		if (!(tileRenderer == null))
		{
			tileRenderer.Refresh();
			tileRenderer.ActivateCollider();
		}
	}

	private void FindTilesToLoad()
	{
		Vector3 vector = _worldWrapper.InverseTransformPoint(_streamingCamera.position);
		WorldPos2D worldPos2D = new WorldPos2D((int)vector.x, (int)vector.y);
		Vector2 vector2 = new Vector2(worldPos2D.x, worldPos2D.y);
		// Stops once the load buffer is full. Remaining tiles are picked up on later frames.
		for (int i = 0; i < _tileSearchOffsets.Length && _numTilesToLoad < _loadBufferSize; i++)
		{
			WorldPos2D worldPos2D2 = _tileSearchOffsets[i];
			WorldPos2D worldPos2D3 = new WorldPos2D(worldPos2D2.x + worldPos2D.x, worldPos2D2.y + worldPos2D.y);
			if (worldPos2D3.x < 0 || worldPos2D3.x > 168 || worldPos2D3.y < 0 || worldPos2D3.y > 168)
			{
				continue;
			}
			TileData tileData = worldTileData[worldPos2D3.x, worldPos2D3.y];
			// Tiles that are loaded, empty, or marked not to respawn are never queued.
			if (tileData == null || tileData.isLoaded || !tileData.shouldRespawn)
			{
				continue;
			}
			// An enemy already seen once is not respawned while within 13 tiles of the camera (169
			// is 13 squared). This keeps it from reappearing in view.
			if (tileData.type == TileType.EnemyT1)
			{
				Vector2 rhs = new Vector2(worldPos2D3.x, worldPos2D3.y);
				if ((vector2 - rhs).sqrMagnitude < 169f && tileData.hasBeenLoadedOnce)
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

	private void LoadTile(TileData tileData)
	{
		Tile tile = TilePool.Instance.Spawn(tileData.type);
		tile.data = tileData;
		tile.transform.localPosition = tileData.position;
		tile.transform.localRotation = tileData.rotation;
		tile.renderer.transform.localRotation = tileData.counterRotation;
		tileData.isLoaded = true;
		tile.SetProject(tileData.project);
		// Keys the live tile by its streaming index. That same key is how UnloadTile removes it.
		_tiles[tileData.streamingIndex] = tile;
		// Stateful tiles take their saved state from mapState, keyed by position, and write
		// changes back through onTileStateChanged.
		if (tile is IHaveState hasState)
		{
			hasState.stateIdentifier = tileData.streamingIndex.GetPosition();
			hasState.SetState(mapState.GetStateData(hasState.stateIdentifier));
			hasState.onStateChanged += onTileStateChanged;
		}
	}

	private bool FindTilesToUnload()
	{
		// The unload scan runs only once every _tileUnloadFrameInterval + 1 frames. Any other
		// frame returns false so streaming can proceed.
		if (_tileUnloadFrameCounter++ < _tileUnloadFrameInterval)
		{
			return false;
		}
		_tileUnloadFrameCounter = 0;
		Vector3 vector = _worldWrapper.InverseTransformPoint(_streamingCamera.position);
		Dictionary<WorldPos2D, Tile>.Enumerator enumerator = _tiles.GetEnumerator();
		// Scans at most _unloadBufferSize tiles per pass. The enumerator stays untouched here
		// because removal happens later in UnloadTiles.
		while (enumerator.MoveNext() && _numTilesToUnload < _unloadBufferSize)
		{
			Tile value = enumerator.Current.Value;
			Vector3 localPosition = value.transform.localPosition;
			if (Mathf.Abs(localPosition.x - vector.x) >= _unloadTileHalfSpanX || Mathf.Abs(localPosition.y - vector.y) >= _unloadTileHalfSpanY)
			{
				_tilesToUnload[_numTilesToUnload++] = value;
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

	private void TryUnloadTileAtLocation(WorldPos2D location)
	{
		Tile tile = null;
		if (_tiles.TryGetValue(location, out tile))
		{
			UnloadTile(tile, shouldRespawn: false);
		}
	}

	public void UnloadTile(Tile tile, bool shouldRespawn)
	{
		// Unsubscribes before despawn so a pooled tile no longer writes into mapState.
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

	public void SetTileState(int stateIdentifier, byte state)
	{
		mapState.AddStateData(stateIdentifier, state);
	}

	private void findBackgroundsToLoad()
	{
		Vector3 vector = _worldWrapper.InverseTransformPoint(_streamingCamera.position);
		// Converts camera coordinates to level-grid coordinates, 13 tiles per level.
		WorldPos2D worldPos2D = new WorldPos2D(Mathf.FloorToInt(vector.x / 13f), Mathf.FloorToInt(vector.y / 13f));
		for (int i = 0; i < BackgroundPositions.Length; i++)
		{
			// Clamps to levels 0..12. An offset past the edge falls back onto an edge level, and
			// the Contains checks below stop it being queued twice.
			WorldPos2D worldPos2D2 = new WorldPos2D(Mathf.Clamp(BackgroundPositions[i].x + worldPos2D.x, 0, 12), Mathf.Clamp(BackgroundPositions[i].y + worldPos2D.y, 0, 12));
			Level value = null;
			_game.levels.TryGetValue(new GridLocation(worldPos2D2.x, worldPos2D2.y), out value);
			if (value == null || value.levelBackground == null || _backgroundsToLoad.Contains(worldPos2D2) || backgrounds.ContainsKey(worldPos2D2))
			{
				continue;
			}
			_backgroundsToLoad.Add(worldPos2D2);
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
		// Centres the background on its 13x13 block. Tiles sit at integer positions, hence the
		// -0.5. z 0.5 places it behind the tiles.
		levelBackground.transform.localPosition = new Vector3(((float)levelLocation.x + 0.5f) * 13f - 0.5f, ((float)levelLocation.y + 0.5f) * 13f - 0.5f, 0.5f);
		backgrounds[levelLocation] = levelBackground;
	}

	/// <summary>
	/// Despawns during enumeration and removes the keys only after the loop, since the dictionary
	/// can't change while being enumerated. The number despawned per call is limited by the size of
	/// backgroundsToDespawn.
	/// </summary>
	private bool unloadBackgrounds()
	{
		Vector3 vector = _worldWrapper.InverseTransformPoint(_streamingCamera.position);
		int num = 0;
		foreach (KeyValuePair<WorldPos2D, LevelBackground> background in backgrounds)
		{
			LevelBackground value = background.Value;
			WorldPos2D key = background.Key;
			if (num < backgroundsToDespawn.Length && (Mathf.Abs(key.x - Mathf.FloorToInt(vector.x / 13f)) > unloadBkgdMaxDistX || Mathf.Abs(key.y - Mathf.FloorToInt(vector.y / 13f)) > unloadBkgdMaxDistY))
			{
				backgroundsToDespawn[num++] = key;
				value.Despawn();
			}
		}
		for (int i = 0; i < num; i++)
		{
			backgrounds.Remove(backgroundsToDespawn[i]);
		}
		return num > 0;
	}

	public bool GetTile(WorldPos2D key, out Tile tile)
	{
		return _tiles.TryGetValue(key, out tile);
	}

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
