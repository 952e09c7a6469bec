/*
 * Manages the block color palette as a set of modes, exactly one of which is current, with
 * emptyMode meaning that no color is chosen. Each BlockColorMode reports a tap through OnSelect:
 * tapping a new color switches to it, and tapping the current one goes back to emptyMode. Each
 * switch updates the label and raises OnModeChange with the new mode's color, and a switch to
 * White turns the map's story indicators on. The panel is hidden by scale and shown only while the
 * map visualizer reports its active zoom.
 */
using UnityEngine;
using UnityEngine.UI;
using GarvaRio;

namespace GameBuilder
{
	/// <summary>
	/// Controls block color selection
	/// </summary>
	public class ColorSelectController : StateController
	{
       
		[HideInInspector]
		public RectTransform rect;

        [Header("Wire Deps")]
        public MapVisualizer mapVisualizer;

		public BlockColorMode emptyMode;
		public BlockLabel blockLabel;

		public delegate void HandleModeChange(BlockColor color);
		public event HandleModeChange OnModeChange;

		/// <summary>
		/// This fixed palette color stands in for white where a visible tint is needed; see
		/// GetCurrentColorWhiteAdjust.
		/// </summary>
		private PaletteColor _whiteAdjustColor = PaletteColor.RGBA_103_103_103_255;

		void Awake()
		{
			rect = transform as RectTransform;
			// The panel starts out hidden and only handleZoom shows it.
			rect.transform.localScale = Vector3.zero;
		}

		public override void Start()
		{
			// Modes are initialised and subscribed before the empty mode is entered, and OnDestroy
			// undoes both of the subscriptions made here.
			InteractionSetup();
			Init();
			mapVisualizer.OnZoom += handleZoom;
		}

		void OnDestroy()
		{
			BlockColorMode mode;
			foreach (var _mode in modes) {
				mode = _mode as BlockColorMode;
				mode.OnSelect -= handleBlockDeco;
			}
            mapVisualizer.OnZoom -= handleZoom;
		}

		public override void Init()
		{
			currentMode = emptyMode;
			currentMode.Enter();
			blockLabel.Hide();
		}

		public override void InteractionSetup()
		{
			BlockColorMode mode;
			foreach (var _mode in modes) {
				mode = _mode as BlockColorMode;
				mode.Init();
				mode.OnSelect += handleBlockDeco;
			}
		}

		private void handleBlockDeco(BlockColorMode mode)
		{
			var modeSwapColor = BlockColor.Blank;
			// Tapping a different mode selects it, while tapping the current one resets to
			// emptyMode and leaves modeSwapColor as Blank, so story indicators are switched off.
			if (currentMode != mode) {
				modeSwapColor = mode.blockColor;
				SwitchMode(mode);
			} else {
				SwitchMode(emptyMode);
			}

			if (modeSwapColor == BlockColor.White) {
				mapVisualizer.TryActivateStoryIndicators();
			} else {
				mapVisualizer.DeActivateStoryIndicators();
			}
		}

		public override void SwitchMode(Mode mode)
		{
			base.SwitchMode(mode);

			if (mode == emptyMode) {
				blockLabel.Hide();
			} else {
				blockLabel.ReInit(mode as BlockColorMode);
			}

			if(OnModeChange != null) {
				// Every mode passed in must be a BlockColorMode, or this cast returns null and the
				// property access throws.
				OnModeChange((mode as BlockColorMode).blockColor);
			}
		}

		public Color GetCurrentColor()
		{
			var mode = currentMode as BlockColorMode;
			return mode.color;
		}

		/// <summary>
		/// Returns the palette gray in place of white, so an outline tinted with it stays visible;
		/// every other color is returned unchanged.
		/// </summary>
		public Color GetCurrentColorWhiteAdjust()
		{
			var mode = currentMode as BlockColorMode;

			if(mode.blockColor == BlockColor.White) {
				return ColorUtilities.PaletteColorToUnityColor(_whiteAdjustColor);
			}

			return mode.color;
		}

		public BlockColor GetCurrentBlockColor()
		{
			var mode = currentMode as BlockColorMode;
			return mode.blockColor;
		}

		public bool HasModeSelected()
		{
			return currentMode != emptyMode;

		}

        private void handleZoom(int zoom)
        {
            switch (zoom)
            {
                // ZOOM_DEFAULT falls through to this case, so the panel is hidden at both of these
                // zoom levels.
                case MapVisualizer.ZOOM_NONE:
                    rect.transform.localScale = Vector3.zero;
                    break;
                case MapVisualizer.ZOOM_DEFAULT:
                    goto case MapVisualizer.ZOOM_NONE;
                case MapVisualizer.ZOOM_ACTIVE:
                    // Passing emptyMode always ends in emptyMode: if it is already current it is
                    // switched to again, otherwise the panel switches to it as a new mode.
                    handleBlockDeco(emptyMode);
                    rect.transform.localScale = Vector3.one;
                    break;
            }
        }

    }
}
