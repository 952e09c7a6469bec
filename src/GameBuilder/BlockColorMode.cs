/*
 * A color-choice mode driven by a UIButtonToggle on the same object. Init subscribes to the
 * toggle's click and looks up this mode's display color in ColorUtilities.blockRGB for blockColor.
 * A click swaps to forceTab, switches mode through forceModeSwitch, then raises OnSelect with this
 * mode. Enter and Exit turn the toggle on and off unless isEmptyMode is set.
 */
using UnityEngine;
using GarvaRio;
using DG.Tweening;

namespace GameBuilder {
    [RequireComponent(typeof(UIButtonToggle))]
    public class BlockColorMode : Mode
    {
        public delegate void HandleClick (BlockColorMode mode);
        public event HandleClick OnSelect;
        [Header ("Type Info")]
        public BlockColor blockColor;
        public RoomEditTab forceTab;
        public ModeSwitchAction forceModeSwitch;
        [HideInInspector]
        public UIButtonToggle uiToggle;
        [HideInInspector]
        public Color color;
        public bool isEmptyMode = false;

        public override void Init ()
        {
            base.Init ();
            uiToggle = GetComponent<UIButtonToggle>();
            uiToggle.OnClick += handleClick;
            color = ColorUtilities.blockRGB [blockColor];
        }

        void OnDestroy ()
        {
            // The click handler is removed only when blockColor is not Blank; a Blank mode keeps
            // it attached.
            if (blockColor != BlockColor.Blank) { uiToggle.OnClick -= handleClick; }
        }
        public override void Enter ()
        {
            if (!isEmptyMode) {
                uiToggle.isOn = true;
            }
        }

        public override void Exit ()
        {
            if (!isEmptyMode) {
                uiToggle.isOn = false;
            }
        }
        private void handleClick()
        {
            // Both forceTab and forceModeSwitch must be assigned; the tab swap runs before the
            // mode switch, and both run before OnSelect listeners.
            forceTab.SwapTab();
            forceModeSwitch.SwitchMode();
            if (OnSelect != null)
            {
                OnSelect.Invoke(this);
            }
        }
    }

}
