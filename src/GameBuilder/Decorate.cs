/*
 * Runs the room editor's decorate tab, whose list of options depends on the color currently chosen
 * in ColorSelectController. Enter builds the list and subscribes to color changes, so each change
 * rebuilds it and retints the outlines; Exit resets the outlines, returns every option to
 * BuilderOptionPool and unsubscribes. Options come from the theme for the game's locale: enemies
 * for Purple, and per-color decals otherwise. Red, Yellow and Blue also get auto-skins, and Pink
 * and Orange options take their behaviour config from blockInfos. CustomizeLocation writes the
 * current option's project and config into the level at a tapped grid location.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GarvaRio;

namespace GameBuilder
{
	/// <summary>
	/// Pairs a block's display name with a config template, keyed in blockInfos by the project's
	/// projectIdxID.
	/// </summary>
	public struct BlockInfo
	{
		public int id;
		public string name;
		public ConfigData config;

		public BlockInfo(int id, string name, ConfigData config)
		{
			this.id = id;
			this.name = name;
			this.config = config;
		}
		/// <summary>
		/// Used when a project has no entry in blockInfos, so the option receives a null config and
		/// a null name.
		/// </summary>
		public static BlockInfo Invalid = new BlockInfo(-1, null, null);
	}
	
	public class Decorate : RoomEditMode
	{
		[Header("Wire Deps")]
		public KeyboardController keyboard;
		public EnemyContainer enemyContainer;
		
		public Dictionary<int, BlockInfo> blockInfos;

		public Sprite[] powerups;

		public RoomEditTab tab;

		public const string Exploding = "Exploding";
		public const string AirJetUp = "Jet (Up)";
		public const string AirJetDown = "Jet (Down)";
		public const string AirJetLeft = "Jet (Left)";
		public const string AirJetRight = "Jet (Right)";
		public const string Destructible = "Destructible";
		public const string Door = "Keyed Door";
		
		public const string Heart = "Health";
		public const string Bomb = "Thermal Detonator";
		public const string Key = "Key";


		void Start()
		{
			
			// The 5000 range holds Orange action blocks and the 6000 range holds Pink power-ups,
			// and 6000 and 6003 both map to Health. Each template's location is InvalidLocation
			// until CustomizeLocation stamps a real one.
			blockInfos = new Dictionary<int, BlockInfo>
			{
				{ 5000, new BlockInfo(5000, Exploding, new OrangeData(GridLocation.InvalidLocation, ActionBlock.Explosive, AirJet.NonAirJet)) },
				{ 5001, new BlockInfo(5001, AirJetDown, new OrangeData(GridLocation.InvalidLocation, ActionBlock.AirJet, new AirJet(Direction.Down))) },
				{ 5002, new BlockInfo(5002, AirJetLeft, new OrangeData(GridLocation.InvalidLocation, ActionBlock.AirJet, new AirJet(Direction.Left))) },
				{ 5003, new BlockInfo(5003, AirJetRight, new OrangeData(GridLocation.InvalidLocation, ActionBlock.AirJet, new AirJet(Direction.Right))) },
				{ 5004, new BlockInfo(5004, AirJetUp, new OrangeData(GridLocation.InvalidLocation, ActionBlock.AirJet, new AirJet(Direction.Up))) },
				{ 5005, new BlockInfo(5005, Destructible, new OrangeData(GridLocation.InvalidLocation, ActionBlock.Destructible, AirJet.NonAirJet)) },
				{ 5006, new BlockInfo(5006, Door, new OrangeData(GridLocation.InvalidLocation, ActionBlock.KeyedDoor, AirJet.NonAirJet)) },
				
				{ 6000, new BlockInfo(6000, Heart, new PinkData(GridLocation.InvalidLocation, PowerUp.HealthBoost)) },
				{ 6001, new BlockInfo(6001, Bomb, new PinkData(GridLocation.InvalidLocation, PowerUp.Bombs)) },
				{ 6002, new BlockInfo(6002, Key, new PinkData(GridLocation.InvalidLocation, PowerUp.Key)) },
				{ 6003, new BlockInfo(6003, Heart, new PinkData(GridLocation.InvalidLocation, PowerUp.HealthBoost)) }
			};
		}

		public override void Enter()
		{
			base.Enter();
			// Options are only built when a color mode exists, but the subscription below is made
			// either way, and Exit removes it.
			if(colorSelectController.currentMode != null) {
				PopulateOptions();
			} else {
				Debug.LogError("color select controller current mode is null");
			}
			
			colorSelectController.OnModeChange += handleColorMode;
		}


		public override void Exit()
		{
			base.Exit();
			// playback outline when leaving tab
			foreach (var item in outlines) {
				item.DOColor(baseOutlineColor, 0.2f).Play();
			}

			ClearOptions();
			colorSelectController.OnModeChange -= handleColorMode;
		}

		public override void ClearOptions()
		{
			UIDecoOption option;
			// Each option is reset and returned to the shared pool before the base class clears
			// its list, so no option is lost from the pool.
			foreach (var _option in options) {
				option = _option as UIDecoOption;
				option.Reset();
				option.builderOption.Despawn();
			}
			base.ClearOptions();
		}

		public override void PopulateOptions()
		{
			ClearOptions();
			var color = (colorSelectController.currentMode as BlockColorMode).blockColor;
			var isEmptyMode = (colorSelectController.currentMode as BlockColorMode).isEmptyMode;

			// Both prompt cases return before the theme lookup, so the list stays empty and only
			// the message is shown.
			if (isEmptyMode)
			{
				base.PostPopulate("Choose a Color to Edit. Swipe to Move");
				return;
			}
			else if (color == BlockColor.Blank)
			{
				base.PostPopulate("Tap or Drag to Erase Blocks");
				return;
			}

			var locale = buildManager.game.locale;
			// The theme table is indexed by the locale's enum value.
			var theme = AssetManager.GameThemes.lookup[(int)locale];

			if(theme == null) {
				Debug.LogWarning($"{locale} THEME does not exist");
				return;
			}

			if (color == BlockColor.Purple)
			{
				var enemies = theme.GetEnemiesForSide(buildManager.game.side);

				foreach (var enemy in enemies)
				{
					addEnemy(enemy, locale);
				}

				PostPopulate();
				return;
			}

			// Decals are indexed by color and are fetched before the Purple check's fall-through,
			// so they are needed for every color that reaches here.
			var decals = theme.GetDecalsForSide(buildManager.game.side)[ (int)color ];
            if (color == BlockColor.Red || color == BlockColor.Yellow || color == BlockColor.Blue)
            {
                // Auto-skins are added before decals, so they appear first in the list, and null
                // entries are skipped.
                var autoSkins = theme.GetAutoSkinsForSide(buildManager.game.side)[(int)color];
                foreach (var project in autoSkins)
                {
                    if (project == null)
                        continue;
                    CreateOptionForProject(color, locale, project);
                }
            }

            if (decals.Count > 0)
            {
                foreach (var entry in decals)
                {
                    CreateOptionForProject(color, locale, entry.Value);
                }
            }

            PostPopulate();
		}

		private UIDecoOption SpawnOption()
		{
			var o = BuilderOptionPool.Instance.Spawn();
			o.Init(scrollRect.content);
			return o.gameObject.GetComponent<UIDecoOption>();
		}

		private void CreateOptionForProject(BlockColor blockColor, Locale locale, Project project)
		{
			var option = SpawnOption();

			if (blockColor == BlockColor.Purple)
			{
				option.InitEnemy(project, locale);
			} else if(blockColor == BlockColor.Pink) {
				BlockInfo info = BlockInfo.Invalid;
				// TryGetValue writes the default on a miss, so the fallback reassigns Invalid to
				// give a null config and the id -1.
				if (!blockInfos.TryGetValue(project.projectIdxID, out info)) info = BlockInfo.Invalid;
				option.InitPowerup(project, info);
			}else if (blockColor == BlockColor.Orange)
			{
				BlockInfo info = BlockInfo.Invalid;
				if (!blockInfos.TryGetValue(project.projectIdxID, out info)) info = BlockInfo.Invalid;
				option.InitActionblock(project, info);
			} else if(blockColor == BlockColor.Yellow) {
				option.Init(project);
			} else {
				option.Init(project);
			}

			option.OnClick += HandleOptionClick;
			options.Add(option);
		}

		

		private void addEnemy(Project p, Locale locale)
		{
			if (p == null)
				return;

			var option = SpawnOption();
			option.InitEnemy(p, locale);
			option.OnClick += HandleOptionClick; 
			options.Add(option);
		}

		public override void PostPopulate(string customText = null)
		{
			base.PostPopulate(customText);
			foreach (var _option in options)
			{
				// Every option but the selected one is shown as inactive, and a null currentOption
				// leaves all of them inactive.
				if (_option != currentOption)
				{
					_option.DeActivate();
				}
			}
			if (currentOption == null)
				return;
			currentOption.Activate();
		}

		public override void CustomizeLocation(GridLocation loc)
		{
			base.CustomizeLocation(loc);
			if (currentOption == null)
				return;
			var color = (colorSelectController.currentMode as BlockColorMode).blockColor;
			var deco = currentOption as UIDecoOption;
			var project = deco.project;

			// Enemy projects are placed through the enemy container together with their still, and
			// all other projects go straight onto the active map tile.
			if(project != null && project.type == ProjectType.Enemy) {
				enemyContainer.SetEnemyAtLocation(loc, project, deco.enemyStill);
			} else {
				mapVisualizer.currentActiveTile.SetProjectAtLocation(loc, project);
			}


			// Pink power-up configs take the true flag. For any other config while White is
			// chosen, a new checkpoint WhiteData for this location, with an empty string, replaces
			// the option's config on every placement.
			if (deco.config != null && deco.config is PinkData)
			{
				buildManager.SetDecoAtLevelLocation(project, loc, true);
			}
			else
			{
				if(color == BlockColor.White) {
					deco.config = new WhiteData(loc, StoryBehavior.Checkpoint, string.Empty);
				}
				buildManager.SetDecoAtLevelLocation(project, loc, false);
			}

			// Options without a config, such as plain decals, only place the project.
			if(deco.config == null) {
				return;
			}
			// For Pink and Orange options this config is the same object held in blockInfos, so
			// that entry's location changes too. The level is given the result of Clone() rather
			// than this instance.
			deco.config.location = loc;
			var config = deco.config.Clone();
			buildManager.SetConfigAtLevelLocation(config, loc);
			
		}

		public void EraseAtLocation(GridLocation loc)
		{
			// Clears the block from the level data, any story block and any enemy on the active
			// tile at this location.
			buildManager.RemoveBlockAtLocation(loc);
			mapVisualizer.storyBlockContainer.RemoveAtLocation(loc);
			mapVisualizer.currentActiveTile.RemoveEnemyAtLocation(loc);
		}

		public void ConfigWhite(GridLocation loc)
		{
			keyboard = OverlayController.Instance.ToggleKeyboard(ActiveState.ON);
			var level = buildManager.game.GetLevelAtLocation(buildManager.currentRoom);
			ConfigData currentConfig = null;
			Project currentProject = null;
			// If the location has no config, TryGetValue leaves currentConfig null and the
			// keyboard opens with no existing story config.
			level.configData.TryGetValue(loc, out currentConfig);
			currentProject = level.GetProjectAtLocation(loc);
			keyboard.SetToModeStoryBlock(loc, currentConfig, currentProject);
			// The handler unsubscribes itself on its first callback, so each ConfigWhite call
			// saves at most one story config.
			keyboard.OnStoryConfig += handleStoryConfig;
		}

        private void handleEraser(bool isOn)
        {
            if (isOn)
            {
                foreach (var option in options)
                {
                    option.DeActivate();
                }
            }
            else if (currentOption != null)
            {
                currentOption.Activate();
            }
        }

		private void handleColorMode(BlockColor color)
		{
			// Rebuilds the list for the new color first, then tints the outlines: Blank returns
			// them to the base color, and any other color uses the white-adjusted tint over 0.2
			// seconds.
			PopulateOptions();
			var clr = Color.clear;
			if (color != BlockColor.Blank)
			{
				clr = colorSelectController.GetCurrentColorWhiteAdjust();

			} else {
				clr = baseOutlineColor;
			}
			foreach (var item in outlines)
			{
				item.DOColor(clr, 0.2f).Play();
			}
		}

		private void handleStoryConfig(WhiteData config)
		{
			// Unsubscribe before saving so that a later keyboard event cannot save to this
			// location again.
			keyboard.OnStoryConfig -= handleStoryConfig;
			buildManager.SetConfigAtLevelLocation(config, config.location);
		}
	}
}
