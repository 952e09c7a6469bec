/*
 * Coordinates the room editing screen as a StateController. It switches between RoomEditTab
 * buttons, rebuilds the decorate options when the map zooms into the active room while decorate
 * mode is current, and asks buildManager to prepare a save on every input release. Awake
 * subscribes to zoom. Start runs InteractionSetup and then Init, which applies the panel scale and
 * subscribes to releases. OnDestroy removes both handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GameBuilder
{
    public class RoomEditController : StateController
    {
        [Header("Wire Deps")]
        public RoomInputReceiver roomInputReceiver;
        public ColorSelectController colorSelectController;
        public MapVisualizer mapVisualizer;
        public BuildManager buildManager;

        public Decorate decorateMode;
        public RoomBackground roomBackgroundMode;
        public RoomEditTab[] tabs;

        private RoomEditTab _activeTab;
        
        [Header("UI")]
        [HideInInspector] public RectTransform rect;
        
        // ////////// //
        // Core Stuff //
        // ////////// //
        
        private void Awake()
        {
            rect = transform as RectTransform;
            // This is subscribed in Awake rather than Start, so the handler is attached before any
            // Start method runs.
            mapVisualizer.OnZoom += handleZoom;
        }

        public override void Start()
        {
            InteractionSetup();
            Init();
        }

        private void OnDestroy()
        {
            roomInputReceiver.OnRelease -= handleInputRelease;
            mapVisualizer.OnZoom -= handleZoom;
        }

        public override void InteractionSetup()
        {
            base.InteractionSetup();
        }

        public override void Init()
        {
            base.Init();

            rect.localScale = new Vector3(1.05f, 1.05f, 1.05f);
            roomInputReceiver.OnRelease += handleInputRelease;
        }

        // ///////// //
        // Private //
        // ///////// //

        public void SwapTab(RoomEditTab tab)
        {
            // Don't need to do anything if its the same tab
            if (_activeTab == tab) return;
            
            // Every tab in tabs other than the chosen one is deactivated, then the chosen one is
            // activated. A tab missing from the array is still activated.
            _activeTab = tab;

            // Deactivate other tabs
            foreach (var roomEditTab in tabs)
            {
                if (roomEditTab != tab)
                {
                    roomEditTab.DeActivate();
                }
            }
            
            tab.Activate();
        }

        private void handleZoom(int val)
        {
            // Options are rebuilt only on entering the active zoom while decorateMode is the
            // current mode. Other zoom values do nothing here.
            if (val == MapVisualizer.ZOOM_ACTIVE && currentMode == decorateMode)
            {
                decorateMode.PopulateOptions();
            }
            
        }

        private void handleButton(TestUIModeButton btn)
        {
            if (currentMode != btn.mode)
            {
                SwitchMode(btn.mode);
            }
        }

        private void handleInputRelease()
        {
            // Every release reported by roomInputReceiver, whether from a click or the end of a
            // drag, leads to a save preparation.
            buildManager.PrepareSave();
        }
    }
}
