/*
 * Runs the room editor's background tab: on entry it clears the color selection, then lists an
 * empty "no background" option followed by one pooled option for each of the theme's room
 * backgrounds. The option that matches the current level's background is activated and scrolled
 * to. Clicking an option sets the level background, or clears it for the empty option. Options
 * come from BuilderBackgroundPool, and each is reset and returned to it whenever the list is
 * cleared or the tab is exited.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GarvaRio;

namespace GameBuilder
{
	public class RoomBackground : RoomEditMode
	{
		public RoomBackground()
		{

		}

		public override void Enter()
		{
			base.Enter();
			// Forcing emptyMode here also raises the color controller's change event and hides its
			// label before this tab builds its list.
			colorSelectController.SwitchMode(colorSelectController.emptyMode);
			PopulateOptions();
			// reset outline when entering tab
			foreach (var item in outlines) {
				item.DOColor(baseOutlineColor, 0.2f).Play();
			}
		}

		public override void Exit()
		{
			base.Exit();
			ClearOptions();
		}

		public override void ClearOptions()
		{
			UIBackgroundOption option;
			foreach (var _option in options) {
				option = _option as UIBackgroundOption;
				option.Reset();
				option.backgroundOption.Despawn();
			}
			base.ClearOptions();
		}

		public override void PopulateOptions()
		{
			ClearOptions();

			var locale = buildManager.game.locale;
			var theme = AssetManager.GameThemes.lookup[(int)locale];

			// With no theme or no backgrounds the method returns before the empty option is added,
			// leaving the list empty.
			if(theme == null) {
				Debug.LogError($"{locale} THEME does not exist");
				return;
			}

			if(theme.roomBackgrounds.Length == 0) {
				Debug.LogWarning($"{locale} has no room backgrounds");
				return;
			}

			// The empty option is added first so that it sits at index 0, which
			// SelectCurrentOption relies on.
			initEmpty();

			for (int i = 0; i < theme.roomBackgrounds.Length; i++) {
				var option = SpawnOption();
				option.Init(theme.roomBackgrounds[i]);
				option.OnClick += HandleOptionClick;
				options.Add(option);
			}

			PostPopulate();
			SelectCurrentOption();
		}
		private UIBackgroundOption SpawnOption()
		{
			var o = BuilderBackgroundPool.Instance.Spawn();
			o.Init(scrollRect.content);
			return o.gameObject.GetComponent<UIBackgroundOption>();
		}

		private void initEmpty()
		{
			var option = SpawnOption();
			option.InitEmpty();
			option.OnClick += HandleOptionClick;
			options.Add(option);
		}

		public void SelectCurrentOption()
		{
			var level = buildManager.GetCurrentLevel();

			// With no level, or a level without a background, the empty option at index 0 is
			// selected.
			if(level == null || level.levelBackground == null) {
				currentOption = options[0];
				currentOption.Activate();
				ScrollToIndex(0);
				return;
			}

			var idx = 0;
			foreach (var _option in options) {
				var option = _option as UIBackgroundOption;
				// The empty option has no project, so it is skipped and never deactivated in this
				// loop.
				if (option.project == null)
					continue;

				if (option.project.id == level.levelBackground.id)
				{
					currentOption = option;
					currentOption.Activate();
					// The sibling index under the scroll content is used as the scroll position.
					// If no id matches, idx stays 0 and the list scrolls to the top.
					idx = currentOption.transform.GetSiblingIndex();
				}
				else {
					_option.DeActivate();
				}
			}
			ScrollToIndex(idx);
		}

		protected void HandleOptionClick(UIBuilderOption option)
		{
			base.HandleOptionClick(option);
			var bgOption = option as UIBackgroundOption;
			// A non-empty option's project is cast to Background, and the empty option passes null
			// to clear the level's background.
			if (!bgOption.isEmptyOption)
			{
				var bg = bgOption.project as Background;
				buildManager.SetLevelBackground(bg);
			}
			else {
				buildManager.SetLevelBackground(null);
			}
		}
	}
}
