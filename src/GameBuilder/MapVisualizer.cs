/*
 * Builds a 13 by 13 grid of map tiles and drives a world-space camera that pans between them and
 * zooms across three levels. Awake loads tile sprites grouped by texture, and Init then creates
 * the tiles, subscribes the button handlers and sets the zoom table. Init must run before
 * Activate, Reset or any tile lookup, because it creates _tiles. Clicks, arrow keys, arrow
 * buttons, swipes and hero drags all reach SwitchMapTile, which may tween the camera and then
 * calls activateCurrentTile to raise OnTileSelect and move the overlays onto the tile.
 * handleZoomLevel sets currentZoom, the camera, the tray tint and the tile scale, then raises
 * OnZoom with the level index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace GameBuilder
{
	public class MapVisualizer : MonoBehaviour
	{
		[Header("Wire Deps")]
		public BuildManager buildManager;
		public InputReceiver inputReceiver;
		public RoomInputReceiver multiSelectController;
		public EnemyContainer enemyContainer;
		public StoryBlockIndicators storyBlockContainer;
		public ColorSelectController colorSelectController;
		public Capture captureMode;
		public RectTransform gridRect;
		/// <summary>
		/// Tray tints picked by handleZoomLevel: Black for the whole map, GrayLight for the default
		/// view and GrayTransparent for the active room; the fourth argument is alpha.
		/// </summary>
		public static Color Black = new Color(0f, 0f, 0f, 0.9f);
		public static Color Gray = new Color(35f / 255f, 35f / 255f, 35f / 255f, 255f / 255f);
		public static Color GrayLight = new Color(0.1f, 0.1f, 0.1f, 0.25f);
		public static Color GrayTransparent = new Color(35f / 255f, 35f / 255f, 35f / 255f, 0f);
		public UIHeroPlacement uiHero;

		/// <summary>
		/// Indexed [column, row]. generateTiles creates it, so any lookup before Init fails.
		/// </summary>
		[Header("Data")]
		private MapTile[,] _tiles;

		[HideInInspector]
		public MapTile currentActiveTile;

		[HideInInspector]
		public Image uiImageTray;

		[Header("UI")]
		public RectTransform tileContainer;
		public RectTransform bgTray;
		public UnityEngine.Object tilePrefab;
		/// <summary>
		/// Resources folder that InitDetailSprites loads every sprite from.
		/// </summary>
		private string mapTileResourcePath = "ReusableSprites/";
		/// <summary>
		/// After InitDetailSprites, sprites that share a texture sit next to each other.
		/// generateTiles takes one sprite per tile, so at least 169 are needed.
		/// </summary>
		private Sprite[] _mapTileSprites;
		/// <summary>
		/// Each distinct texture behind the sprites; ApplyAllMapAtlasChanges uploads them after
		/// tile pixel writes.
		/// </summary>
		private Texture2D[] _mapTileAtlases;
		public Camera worldSpaceCamera;
		/// <summary>
		/// Indexed by zoom level and subtracted from the target tile's world position to place the
		/// camera. For example, level 1 puts the camera 2.5 units below the tile and 10 units
		/// toward negative z.
		/// </summary>
		public Vector3[] zoomOffsets = new Vector3[] {
			new Vector3(0f, 11f, 10f),
			new Vector3(0f, 2.5f, 10f),
			new Vector3(0f, 0.8f, 10f)
		};
		public Slider uiSliderZoom;
		public UIButton zoomToggle;
		public Image zoomIconVerticalStem;
		/// <summary>
		/// Indices into zoomLevels, as OnZoom raises them: the whole map, the default view, the active room.
		/// </summary>
		public const int ZOOM_NONE = 0, ZOOM_DEFAULT = 1, ZOOM_ACTIVE = 2;
		/// <summary>
		/// Orthographic camera sizes. currentZoom is compared to these with exact equality, so it
		/// must always hold one of them.
		/// </summary>
		public float[] zoomLevels;

		/// <summary>
		/// The orthographic size last chosen by handleZoomLevel, not a level index.
		/// </summary>
		[NonSerialized]
		public float currentZoom;

		/// <summary>
		/// Cleared while SwitchMapTile's camera tween runs, and by HandleDragCharacterOffGrid after
		/// it shifts, so a held drag does not jump rooms repeatedly.
		/// </summary>
		public bool canSwitchRooms;
		/// <summary>
		/// Limits HandlePinchZoom to one level step per pinch. HandlePinchEnd and the modifier keys
		/// in Update set it again.
		/// </summary>
		private bool _canZoom = true;
		public Shine shine;
		public Vector3 targetScale = Vector3.one;
		public GameObject mapArrows;
		public UIButtonOutline upArrow;
		public UIButtonOutline downArrow;
		public UIButtonOutline leftArrow;
		public UIButtonOutline rightArrow;

		public AudioSource zoomInSound;
		public AudioSource zoomOutSound;

		/// <summary>
		/// TryShift turns the index from GarvaRio.Utils.GetDirection into a direction through this
		/// table. The entries run counterclockwise from Right in eighth turns, so their order must
		/// match that index.
		/// </summary>
		private GarvaRio.Direction[] _directions = new GarvaRio.Direction[]
		{
			GarvaRio.Direction.Right,
			GarvaRio.Direction.UpRight,
			GarvaRio.Direction.Up,
			GarvaRio.Direction.UpLeft,
			GarvaRio.Direction.Left,
			GarvaRio.Direction.DownLeft,
			GarvaRio.Direction.Down,
			GarvaRio.Direction.DownRight
		};

		public delegate void HandleTileSelect(GarvaRio.WorldLocation worldLocation);

		public event HandleTileSelect OnTileSelect;

		/// <summary>
		/// Receives the level index (0 to 2), not the orthographic size.
		/// </summary>
		public delegate void HandleZoom(int zoomLevel);

		public event HandleZoom OnZoom;

		private void Awake()
		{
			uiImageTray = GetComponent<Image>();
			canSwitchRooms = true;
			InitDetailSprites();
		}

		private void Update()
		{
			if (GameDepsController.Instance.gameplayController.playerExists) return;

			// Modifier combinations consume the key: they re-enable pinch zoom and return before
			// the arrow handling below, so Cmd+Up never also shifts the map.
			var handled = false;
			// handle zoom control
			if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand) ||
			    Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
			{
				if (Input.GetKeyDown(KeyCode.UpArrow))
				{
					_canZoom = true;
					handled = true;
					return;
				}
			}

			if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
			{
				if (Input.GetKeyDown(KeyCode.DownArrow))
				{
					_canZoom = true;
					handled = true;
					return;
				}
			}

			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				if (Input.GetMouseButtonDown(0))
				{
					_canZoom = true;

					var loc = inputReceiver.GetPositionFromTouch(Input.mousePosition);
					handled = true;
				}
			}

			if (handled)
				return;

			// Arrow keys move between rooms only when zoomed in past the whole-map level.
			if (currentZoom == zoomLevels[ZOOM_NONE])
				return;

			// handle location shifting
			if (Input.GetKeyDown(KeyCode.LeftArrow))
				HandleMapShift(GarvaRio.Direction.Left);
			else if (Input.GetKeyDown(KeyCode.UpArrow))
				HandleMapShift(GarvaRio.Direction.Up);
			else if (Input.GetKeyDown(KeyCode.RightArrow))
				HandleMapShift(GarvaRio.Direction.Right);
			else if (Input.GetKeyDown(KeyCode.DownArrow))
				HandleMapShift(GarvaRio.Direction.Down);
		}

		/// <summary>
		/// Column 0 or 12 and row 0 or 12 are the edge cells of a room. Columns are checked first,
		/// so a pointer at (12, 12) shifts Right.
		/// </summary>
		private void HandleDragCharacterOffGrid()
		{
			if (canSwitchRooms)
			{
				if (uiHero.currentPointerLocation.c == 12)
				{
					HandleMapShift(GarvaRio.Direction.Right);
					canSwitchRooms = false;
				}
				else if (uiHero.currentPointerLocation.c == 0)
				{
					HandleMapShift(GarvaRio.Direction.Left);
					canSwitchRooms = false;
				}
				else if (uiHero.currentPointerLocation.r == 12)
				{
					HandleMapShift(GarvaRio.Direction.Up);
					canSwitchRooms = false;
				}
				else if (uiHero.currentPointerLocation.r == 0)
				{
					HandleMapShift(GarvaRio.Direction.Down);
					canSwitchRooms = false;
				}
			}
		}

		/// <summary>
		/// Detaches handleDrag so the input receiver no longer calls into a destroyed visualizer.
		/// </summary>
		private void OnDestroy()
		{
			inputReceiver.onDrag -= new InputReceiver.HandleDrag(handleDrag);
		}

		public void Init()
		{
			uiImageTray.color = Black;
			gridRect.gameObject.SetActive(true);
			multiSelectController.DeActivate();
			enemyContainer.DeActivate();
			// Overlays are sent to the end of their sibling lists only after the tiles exist, so
			// they are placed after any tiles added later to a shared parent.
			generateTiles();
			SetAllContainerElementsAsLastSibling();
			zoomToggle.OnClick += new UIButton.HandleClick(HandleZoomTogglePressed);
			upArrow.OnClick += new UIButton.HandleClick(HandleUpArrowPressed);
			downArrow.OnClick += new UIButton.HandleClick(HandleDownArrowPressed);
			leftArrow.OnClick += new UIButton.HandleClick(HandleLeftArrowPressed);
			rightArrow.OnClick += new UIButton.HandleClick(HandleRightArrowPressed);
			// Fallback orthographic sizes for the whole map, default and active views. The camera
			// starts at the whole-map size.
			if (zoomLevels == null)
			{
				zoomLevels = new float[]
				{
					122f,
					28f,
					9.3f
				};
			}
			currentZoom = zoomLevels[ZOOM_NONE];
			uiSliderZoom.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Resets every tile, then applies each atlas once, so the texture writes from all 169
		/// tiles upload in one pass per atlas.
		/// </summary>
		public void Reset()
		{
			if (currentActiveTile != null)
			{
				currentActiveTile.DeActivate();
				currentActiveTile = null;
			}

			uiSliderZoom.transform.localScale = Vector3.one;

			// blow away all textures
			for (var c = 0; c < 13; ++c)
			{
				for (var r = 0; r < 13; ++r)
				{
					_tiles[c, r].Reset(false);
				}
			}

			ApplyAllMapAtlasChanges();
		}

		private void ApplyAllMapAtlasChanges()
		{
			foreach (var atlas in _mapTileAtlases)
			{
				atlas.Apply();
			}
		}

		/// <summary>
		/// Runs once; a second call logs and returns. Sprites are bucketed by texture and written
		/// back into the same array in group order. For example, A1, B1, A2 (textures A, B, A)
		/// becomes A1, A2 followed by B1. The count is unchanged because each sprite is added
		/// exactly once.
		/// </summary>
		private void InitDetailSprites()
		{
			if (_mapTileSprites != null)
			{
				Debug.LogWarning("MapTile sprites already initialized from atlas. Bailing...");
				return;
			}

			_mapTileSprites = UnityEngine.Resources.LoadAll<Sprite>(mapTileResourcePath);
			if (_mapTileSprites == null)
				Debug.LogError("Couldn't load sprites at resource path: " + mapTileResourcePath);

			// build up draw calls
			var atlasHolder = new Dictionary<Texture2D, List<Sprite>>();
			foreach (var sprite in _mapTileSprites)
			{
				List<Sprite> detailSpritesForAtlas = null;
				if (!atlasHolder.TryGetValue(sprite.texture, out detailSpritesForAtlas))
				{
					detailSpritesForAtlas = new List<Sprite>(128);
					atlasHolder[sprite.texture] = detailSpritesForAtlas;
				}

				detailSpritesForAtlas.Add(sprite);
			}

			// now build up our array
			_mapTileAtlases = new Texture2D[atlasHolder.Count];
			var atlasIdx = 0;
			var sortedDetailIdx = 0;
			foreach (var kvp in atlasHolder)
			{
				var atlas = kvp.Key;
				var detailSprites = kvp.Value;

				_mapTileAtlases[atlasIdx++] = atlas;
				foreach (var sprite in detailSprites)
				{
					_mapTileSprites[sortedDetailIdx++] = sprite;
				}
			}
		}

		/// <summary>
		/// Without a saved start level, it falls back to the default location and StartNewGame
		/// applies the default layout. Both paths end at the active-room zoom.
		/// </summary>
		public void Activate()
		{
			tileContainer.localScale = Vector3.one;
			bgTray.localScale = Vector3.one;
			GameDepsController.Instance.gameBackground.Activate();
			var startLocation = buildManager.game.GetStartLevelLocation();
			var usedDefaultLocation = false;
			if (startLocation == GarvaRio.GridLocation.InvalidLocation)
			{
				usedDefaultLocation = true;
				startLocation = GarvaRio.Level.DefaultLocation;
			}

			currentActiveTile = _tiles[startLocation.c, startLocation.r];
			activateCurrentTile();
			if (usedDefaultLocation)
			{
				// this is the default, so process it!
				StartNewGame();
			}
			else
			{
				// The slider holds a zoom-level index, not an orthographic size.
				uiSliderZoom.value = ZOOM_ACTIVE;
				handleZoomLevel(ZOOM_ACTIVE);
			}
		}

		public void DeActivate()
		{
			// Hides by scaling to zero rather than disabling the GameObjects.
			tileContainer.localScale = Vector3.zero;
			bgTray.localScale = Vector3.zero;
			GameDepsController.Instance.gameBackground.DeActivate();
		}

		private void generateTiles()
		{
			_tiles = new MapTile[13, 13];
			// Each cell is 13 units wide with a 1-unit gap, giving a 14-unit pitch. Tile (2, 0)
			// sits at (34.5, 6.5).
			int boardWidth = 1;
			int levelWidth = 13;
			int total = levelWidth + boardWidth;
			int spriteIdx = 0;

			// init UI
			for (int r = 0; r < 13; ++r)
			{
				for (int c = 0; c < 13; ++c)
				{
					var go = Instantiate(tilePrefab) as GameObject;
					go.transform.SetParent(tileContainer);
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.one;
					var tile = go.GetComponent<MapTile>();
					_tiles[c, r] = tile;
					tile.rect.anchoredPosition = new Vector2(c * total + 6.5f, r * total + 6.5f);
					// Sprites go out in row-major order, so tile (3, 1) gets sprite 16.
					tile.Init(new GarvaRio.GridLocation(c, r), _mapTileSprites[spriteIdx], this);
					spriteIdx++;
				}
			}

			ApplyAllMapAtlasChanges();
		}

		public void StartNewGame()
		{
			buildManager.SetLayout(GarvaRio.AssetUtilities.DefaultLayout);
			uiSliderZoom.value = ZOOM_ACTIVE;
			handleZoomLevel(ZOOM_ACTIVE);
		}

		public void SetTileTexture(GarvaRio.GridLocation loc, byte[] colors)
		{
			_tiles[loc.c, loc.r].SetTexture(colors);
		}

		public void SetDetailTexture(GarvaRio.GridLocation loc)
		{
			_tiles[loc.c, loc.r].SetDetailTexture();
		}

		/// <summary>
		/// Only tiles that hold a level get textures; the others keep what they had.
		/// </summary>
		public void SetTexturesForGame(GarvaRio.Game game)
		{
			foreach (var level in game.levels.Values)
			{
				SetTileTexture(level.location, level.wireframe);
				_tiles[level.location.c, level.location.r].SetDetailTexture();
			}
		}

		public void MapTileClicked(GarvaRio.GridLocation loc)
		{
			SwitchMapTile(loc, true);
		}

		/// <summary>
		/// The old tile is deactivated and currentActiveTile is replaced at once. When zoomed in,
		/// the camera tweens for 0.5 s and OnTileSelect fires only on completion. At the whole-map
		/// level the camera stays centred on tile (6, 6), so activation is immediate.
		/// </summary>
		public void SwitchMapTile(GarvaRio.GridLocation loc, bool physicalPress = false)
		{
			if (currentActiveTile != null) currentActiveTile.DeActivate();
			currentActiveTile = _tiles[loc.c, loc.r];

			// if the 'zoomOffsets' index changes (becomes higher), make sure to update the below check
			// this corrects the camera if the room you are moving between has different zoom values
			if (currentZoom == zoomLevels[ZOOM_DEFAULT] || currentZoom == zoomLevels[ZOOM_ACTIVE])
			{
				var zoomValueIndex = (currentZoom == zoomLevels[ZOOM_DEFAULT]) ? ZOOM_DEFAULT : ZOOM_ACTIVE;
				Vector3 pos = currentActiveTile.transform.position - zoomOffsets[zoomValueIndex];
				canSwitchRooms = false;
				worldSpaceCamera.transform.DOMove(pos, 0.5f).SetEase(Ease.InQuad).Play().OnComplete(() =>
				{
					activateCurrentTile();
					canSwitchRooms = true;
				});
			}
			else
				activateCurrentTile();
		}

		/// <summary>
		/// Raises OnTileSelect first, then moves the overlays and applies the colour mode before
		/// the tile activates. The room background option is reselected only when that mode is
		/// current.
		/// </summary>
		private void activateCurrentTile()
		{
			OnTileSelect?.Invoke(new GarvaRio.WorldLocation(currentActiveTile.gridLocation, buildManager.game.heroStartPosition.locationInBoard));
			MoveElementsToCurrentActiveTile();
			multiSelectController.HandleColorMode(colorSelectController.GetCurrentBlockColor());
			currentActiveTile.Activate();
			if (buildManager.roomEditController.currentMode == buildManager.roomEditController.roomBackgroundMode)
				buildManager.roomEditController.roomBackgroundMode.SelectCurrentOption();

			TryActivateStoryIndicators();
		}

		private void SetAllContainerElementsAsLastSibling()
		{
			enemyContainer.selfRect.SetAsLastSibling();
			multiSelectController.selfRect.SetAsLastSibling();
			storyBlockContainer.selfRect.SetAsLastSibling();
			shine.container.SetAsLastSibling();
		}

		private void MoveElementsToCurrentActiveTile()
		{
			Vector2 targetPosition = currentActiveTile.rect.anchoredPosition;
			shine.rect.anchoredPosition = targetPosition;
			multiSelectController.selfRect.anchoredPosition = targetPosition;
			enemyContainer.selfRect.anchoredPosition = targetPosition;
			storyBlockContainer.selfRect.anchoredPosition = targetPosition;
		}

		public void TryActivateStoryIndicators()
		{
			// Expects currentMode to be a BlockColorMode; any other type throws
			// InvalidCastException here. Indicators show only in White mode and are cleared first
			// so they do not stack.
			if (((BlockColorMode)colorSelectController.currentMode).blockColor != GarvaRio.BlockColor.White)
				return;
			
			DeActivateStoryIndicators();
			storyBlockContainer.Activate(currentActiveTile.blockColors);
		}

		public void DeActivateStoryIndicators()
		{
			storyBlockContainer.Dump();
		}

		public void MapTilePress(GarvaRio.GridLocation loc)
		{
			_tiles[loc.c, loc.r].ScaleDown();
		}

		public void MapTileRelease(GarvaRio.GridLocation loc)
		{
			_tiles[loc.c, loc.r].ScaleUp();
		}

		public void ScaleTiles(Vector3 scale)
		{
			for (int r = 0; r < 13; ++r)
			{
				for (int c = 0; c < 13; ++c)
				{
					_tiles[c, r].SetTargetScale(scale);
				}
			}
			multiSelectController.selfRect.localScale = scale;
			enemyContainer.selfRect.localScale = scale;
			storyBlockContainer.selfRect.localScale = scale;
		}

		/// <summary>
		/// At the whole-map zoom, loc picks a room. At the active zoom, loc is a cell inside the
		/// hero's own level, which may differ from the active tile. At the default zoom nothing
		/// happens.
		/// </summary>
		public void SetHeroLocation(GarvaRio.GridLocation loc)
		{
			var heroLocation = buildManager.game.heroStartPosition;
			if (currentZoom == zoomLevels[ZOOM_NONE])
			{ 
				SwitchMapTile(loc);
			}
			else if (currentZoom == zoomLevels[ZOOM_ACTIVE])
			{
				var location = new GarvaRio.WorldLocation(heroLocation.levelLocationInWorld, loc);
				buildManager.SetHeroLocation(location);
			}
		}

		/// <summary>
		/// The 0.3 s wait equals the camera tween length in handleZoomLevel.
		/// </summary>
		public IEnumerator ManualZoom(float val, Action callback)
		{
			uiSliderZoom.value = val;
			yield return new WaitForSeconds(0.3f);
			callback();
		}

		public void TryShift(Vector2 dir)
		{
			var direction = _directions[GarvaRio.Utils.GetDirection(dir, Vector2.zero)];
			HandleMapShift(direction);
		}

		public void ConfigureStoryBlock(GarvaRio.GridLocation loc)
		{
			buildManager.roomEditController.decorateMode.ConfigWhite(loc);
		}

		/// <summary>
		/// Acts only at the default zoom. The drag vector is inverted, so dragging left, (-1, 0),
		/// shifts Right.
		/// </summary>
		private void handleDrag(GarvaRio.GridLocation loc, Vector2 direction)
		{
			if (currentZoom != zoomLevels[ZOOM_DEFAULT])
				return;

			var offPlayDirection = new Vector2(-1 * direction.x, -1 * direction.y);
			if (inputReceiver.CanSwipe())
				TryShift(offPlayDirection);
		}

		public void HandlePinchStart(GarvaRio.GridLocation loc)
		{
			// IndexOf matches the float exactly. The pinched tile is selected only at the
			// whole-map level, or when currentZoom matches no entry and the index is -1.
			var idx = Array.IndexOf(zoomLevels, currentZoom);
			if (idx > ZOOM_NONE)
				return;

			SwitchMapTile(loc);
		}

		public void HandlePinchZoom(float delta)
		{
			if (!_canZoom)
				return;

			// Steps one level from the current index. For example, at the default view (1) a
			// positive delta gives 2; the clamp keeps results from -2 or 3 inside 0 to 2. Only the
			// slider is set here.
			var idx = Array.IndexOf(zoomLevels, currentZoom);
			if (delta > 0)
				idx += 1;
			else
				idx -= 1;

			idx = Mathf.Clamp(idx, ZOOM_NONE, ZOOM_ACTIVE);
			uiSliderZoom.value = idx;
			_canZoom = false;
		}

		public void HandlePinchEnd()
		{
			_canZoom = true;
		}

		/// <summary>
		/// From the default or active view this goes to the whole map, and from the whole map it
		/// goes to the active room.
		/// </summary>
		public void HandleZoomTogglePressed()
		{
			if (currentZoom == zoomLevels[ZOOM_NONE])
			{
				handleZoomLevel(ZOOM_ACTIVE);
				currentZoom = zoomLevels[ZOOM_ACTIVE];
			}
			else
			{
				handleZoomLevel(ZOOM_NONE);
				currentZoom = zoomLevels[ZOOM_NONE];
			}
		}

		/// <summary>
		/// Up raises r, which matches generateTiles placing higher rows at larger y. The target is
		/// clamped to 0 to 12, so shifting Right from (12, 5) reselects (12, 5).
		/// </summary>
		public void HandleMapShift(GarvaRio.Direction dir)
		{
			var loc = GarvaRio.GridLocation.InvalidLocation;
			var currentLoc = currentActiveTile.gridLocation;
			switch (dir)
			{
				case GarvaRio.Direction.Up:
					loc = new GarvaRio.GridLocation(currentLoc.c, currentLoc.r + 1);
					break;
				case GarvaRio.Direction.UpRight:
					loc = new GarvaRio.GridLocation(currentLoc.c + 1, currentLoc.r + 1);
					break;
				case GarvaRio.Direction.Right:
					loc = new GarvaRio.GridLocation(currentLoc.c + 1, currentLoc.r);
					break;
				case GarvaRio.Direction.DownRight:
					loc = new GarvaRio.GridLocation(currentLoc.c + 1, currentLoc.r - 1);
					break;
				case GarvaRio.Direction.Down:
					loc = new GarvaRio.GridLocation(currentLoc.c, currentLoc.r - 1);
					break;
				case GarvaRio.Direction.DownLeft:
					loc = new GarvaRio.GridLocation(currentLoc.c - 1, currentLoc.r - 1);
					break;
				case GarvaRio.Direction.Left:
					loc = new GarvaRio.GridLocation(currentLoc.c - 1, currentLoc.r);
					break;
				case GarvaRio.Direction.UpLeft:
					loc = new GarvaRio.GridLocation(currentLoc.c - 1, currentLoc.r + 1);
					break;
			}

			if (loc.c < 0)
				loc.c = 0;
			if (loc.c > 12)
				loc.c = 12;

			if (loc.r < 0)
				loc.r = 0;
			if (loc.r > 12)
				loc.r = 12;

			SwitchMapTile(loc);
		}

		private void handleZoomLevel(float val)
		{
			// A smaller orthographic size plays the zoom-in sound. For example, 28 to 9.3 zooms
			// in, and 28 to 122, or staying on the same level, plays the zoom-out sound.
			if (currentZoom == 0f)
			{
				if (zoomInSound != null)
					zoomInSound.Play();
			}
			else if (zoomLevels[(int) val] < currentZoom)
			{
				if (zoomInSound != null)
					zoomInSound.Play();
			}
			else if (zoomOutSound != null)
				zoomOutSound.Play();

			currentZoom = zoomLevels[(int) val];

			var startColor = Color.white;
			var rawTargetScale = new Vector3(1.05f, 1.05f, 1.05f);
			var pos = currentActiveTile.transform.position - zoomOffsets[(int) val];

			if ((int) val == ZOOM_NONE) // full board
			{
				startColor = Black;
				rawTargetScale = Vector3.one;
				// The whole map centres on tile (6, 6), the middle of the 13 by 13 grid.
				pos = _tiles[6, 6].transform.position - zoomOffsets[ZOOM_NONE];
				uiHero.ShowAtLocation(currentActiveTile.gridLocation);
				zoomIconVerticalStem.transform.localScale = Vector3.one;
				mapArrows.transform.localScale = Vector3.zero;
			}
			else if ((int) val == ZOOM_DEFAULT)
			{
				startColor = GrayLight;
				uiHero.Hide();
			}
			else if ((int) val == ZOOM_ACTIVE) // nearly invisible with arrows visible
			{
				startColor = GrayTransparent;
				uiHero.ShowAtLocation(buildManager.game.heroStartPosition.locationInBoard);
				zoomIconVerticalStem.transform.localScale = Vector3.zero;
				mapArrows.transform.localScale = Vector3.one;
			}

			worldSpaceCamera.DOOrthoSize(currentZoom, 0.3f).Play();
			worldSpaceCamera.transform.DOMove(pos, 0.3f).Play();
			// The grid overlay is hidden only at the default level. There the stem icon and map
			// arrows keep their previous scale.
			gridRect.gameObject.SetActive((int) val != ZOOM_DEFAULT);
			uiImageTray.DOColor(startColor, 0.2f).Play();
			ScaleTiles(rawTargetScale);
			// Snaps the hero to zero scale, then grows it after a 0.3 s delay, once the camera
			// tweens have finished.
			uiHero.transform.DOScale(0f, 0f).Play().OnComplete(() =>
			{
				uiHero.transform.DOScale(1f, 0.1f).SetDelay(0.3f).Play();
			});
			OnZoom?.Invoke((int) val);
			currentActiveTile.HandleZoom((int) val);
		}

		/// <summary>
		/// Forwards a level index to every tile, whereas handleZoomLevel notifies only the active
		/// one.
		/// </summary>
		private void HandleAllMapTilesZoom(int zoomVal)
		{
			foreach (var mapTile in _tiles)
			{
				mapTile.HandleZoom(zoomVal);
			}
		}

		private void HandleUpArrowPressed()
		{
			HandleMapShift(GarvaRio.Direction.Up);
		}

		private void HandleDownArrowPressed()
		{
			HandleMapShift(GarvaRio.Direction.Down);
		}

		private void HandleLeftArrowPressed()
		{
			HandleMapShift(GarvaRio.Direction.Left);
		}

		private void HandleRightArrowPressed()
		{
			HandleMapShift(GarvaRio.Direction.Right);
		}
	}
}
