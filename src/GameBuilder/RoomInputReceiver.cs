/*
 * Turns pointer input on the room grid into edit actions and builds a 13 by 13 grid of DimmingTile
 * instances. Touches and drags select cells for customizing or erasing, and a long enough drag in
 * an empty colour mode shifts the map to another room. The class raises OnPress when a drag starts
 * and OnRelease after a click or when a drag ends. It tracks the colour selected in the colour
 * controller and reacts to map zoom: it becomes active at ZOOM_ACTIVE and collapses at the other
 * two levels. A lifted block, held in currentMovingBlock, blocks selection until it is dropped.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace GameBuilder
{
    public class RoomInputReceiver : InputReceiver
    {
        [HideInInspector] public DimmingTile[,] tiles;

        public delegate void HandlePress();

        public delegate void HandleRelease();

        [Header("Wire Deps")]
        public MapVisualizer mapVisualizer;
        public RoomEditController roomEditController;
        public ColorSelectController colorSelectController;

        /// <summary>
        /// This is true from drag start until either drag end event. Clicks are ignored while it is
        /// set.
        /// </summary>
        public bool isDragging;

        [Header("UI")]
        public Object tilePrefab;
        public Object popoffPrefab;
        public Canvas gamebuilderCanvas;
        /// <summary>
        /// This holds the block lifted by tryMoveBlock. While it is set, selectLocation returns
        /// early, and tryDropBlock consumes and clears it.
        /// </summary>
        private PopOffBlock currentMovingBlock;
        
        public event HandlePress OnPress;
        public event HandleRelease OnRelease;

        private GarvaRio.BlockColor _currentColorMode = GarvaRio.BlockColor.Blank;
        private bool _isActive;
        /// <summary>
        /// This mirrors isEmptyMode of the current BlockColorMode and gates drag-to-shift in
        /// handleDrag.
        /// </summary>
        private bool _isEmptyColorMode = true;
        public AudioClip paintclip;
        public AudioClip eraseclip;
        public AudioMixerGroup mixchannel;

        private void Start()
        {
            OnDragStart += handleBeginDrag;
            OnDragEnd += handleDragEnd;
            OnDragEndOutside += handleDragEndOutside;
            onDrag += handleDrag;
            OnCellTouch += handleClick;
            mapVisualizer.OnZoom += handleZoom;
            roomEditController.colorSelectController.OnModeChange += HandleColorMode;

            init();
        }

        private void OnDestroy()
        {
            OnDragStart -= handleBeginDrag;
            OnDragEnd -= handleDragEnd;
            OnDragEndOutside -= handleDragEndOutside;
            onDrag -= handleDrag;
            OnCellTouch -= handleClick;
            mapVisualizer.OnZoom -= handleZoom;
            roomEditController.colorSelectController.OnModeChange -= HandleColorMode;
        }
        
        // ////// //
        // States //
        // ////// //

        public void DeActivate()
        {
            _isActive = false;
            // DeActivate collapses the receiver. Activate only sets the flag and does not restore
            // the scale.
            selfRect.localScale = Vector3.zero;
        }

        public void Activate()
        {
            _isActive = true;
        }
        
        // ///////////////// //
        // Private Functions //
        // ///////////////// //

        private void init()
        {
            tiles = new DimmingTile[13, 13];
            for (var c = 0; c < 13; c++)
            {
                for (var r = 0; r < 13; r++)
                {
                    var pip = Instantiate(tilePrefab) as GameObject;
                    pip.transform.SetParent(selfRect);
                        
                    var pipRect = pip.transform as RectTransform;
                    // One unit per cell, centred on the middle cell: column 0 sits at -6 and
                    // column 12 at 6.
                    pipRect.anchoredPosition =
                        new Vector2(c - 6f, r - 6f);
                        
                    var tileRef = pip.GetComponent<DimmingTile>();
                    tiles[c, r] = tileRef;
                }
            }
        }

        private void paintWireframe(GarvaRio.GridLocation loc)
        {
            // The cell's flat index selects its colour byte in the active tile's blockColors
            // array.
            var currentColor = (GarvaRio.BlockColor)mapVisualizer.currentActiveTile.blockColors[GarvaRio.Utils.GetFlatIndexFromGridLocation(loc)];
            // Painting happens only on blank cells or on cells already in the current colour. With
            // Red selected, a Blue cell is left unchanged.
            if (currentColor != GarvaRio.BlockColor.Blank && currentColor != _currentColorMode) return;
        
            SoundManager.Instance.PlaySound(paintclip, mixchannel);
            roomEditController.buildManager.SetWireframeBlockAtLocation(_currentColorMode, loc);
            // The story marker is shown only when painting White while the colour selector is also
            // in White mode.
            if (_currentColorMode == GarvaRio.BlockColor.White && ((BlockColorMode)mapVisualizer.colorSelectController.currentMode).blockColor == GarvaRio.BlockColor.White)
            {
                mapVisualizer.storyBlockContainer.ActivateAtLocation(loc);
            }
        }

        private void selectLocation(GarvaRio.GridLocation loc, bool shouldToggle = true)
        {
            if (!mapVisualizer.canSwitchRooms) return;
            if (currentMovingBlock != null) return;

            // Erasing in BlankDeco mode ignores the cell's colour and always plays the erase
            // sound.
            if (colorSelectController.currentMode is BlankDeco)
            {
                roomEditController.decorateMode.EraseAtLocation(loc);
                SoundManager.Instance.PlaySound(eraseclip, mixchannel);
                return;
            }
            
            var currentColor = (GarvaRio.BlockColor)mapVisualizer.currentActiveTile.blockColors[GarvaRio.Utils.GetFlatIndexFromGridLocation(loc)];
            // Only non-blank cells matching the current colour mode are customized. The cast
            // requires the controller's current mode to be a RoomEditMode.
            if (currentColor == GarvaRio.BlockColor.Blank || currentColor != _currentColorMode) return;

            ((RoomEditMode)roomEditController.currentMode).CustomizeLocation(loc);
        }

        private bool tryMoveBlock(GarvaRio.GridLocation loc)
        {
            var currentColor = (GarvaRio.BlockColor)mapVisualizer.currentActiveTile.blockColors[GarvaRio.Utils.GetFlatIndexFromGridLocation(loc)];
            // A blank cell creates nothing and reports false.
            if (currentColor == GarvaRio.BlockColor.Blank) return false;
            
            var popObj = Instantiate(popoffPrefab) as GameObject;
            currentMovingBlock = popObj.GetComponent<PopOffBlock>();
            
            popObj.transform.localScale = Vector3.zero;

            var lvl = roomEditController.buildManager.GetCurrentLevel();
            var proj = lvl.GetProjectAtLocation(loc);
            // data keeps its default when loc has no config entry.
            lvl.configData.TryGetValue(loc, out var data);
            
            currentMovingBlock.Init(gamebuilderCanvas, currentColor, proj, data);
            
            // The block is removed only after its colour, project and config have been handed to
            // the PopOffBlock, so they survive the removal.
            roomEditController.buildManager.RemoveBlockAtLocation(loc);
            return true;
        }
        
        private bool tryDropBlock(GarvaRio.GridLocation loc)
        {
            if (currentMovingBlock == null) return false;

            // Dropping outside the grid discards the lifted block but still counts as handled.
            if (loc == GarvaRio.GridLocation.InvalidLocation)
            {
                Destroy(currentMovingBlock.gameObject);
                currentMovingBlock = null;
                return true;
            }

            // Config is restored first, then the wireframe colour, then the decoration, with a
            // flag that is true for pink config.
            if (currentMovingBlock.config != null)
            {
                roomEditController.buildManager.SetConfigAtLevelLocation(currentMovingBlock.config, loc);
                if (currentMovingBlock.config is GarvaRio.WhiteData && ((BlockColorMode)mapVisualizer.colorSelectController.currentMode).blockColor == GarvaRio.BlockColor.White)
                {
                    mapVisualizer.storyBlockContainer.ActivateAtLocation(loc);
                }
            }
            
            roomEditController.buildManager.SetWireframeBlockAtLocation(currentMovingBlock.color, loc);
            
            if (currentMovingBlock.project != null)
            {
                roomEditController.buildManager.SetDecoAtLevelLocation(currentMovingBlock.project, loc, currentMovingBlock.config is GarvaRio.PinkData);
                
                // The detail texture is refreshed for the active room tile's location, not for the
                // drop cell.
                mapVisualizer.SetDetailTexture(mapVisualizer.currentActiveTile.gridLocation);
            }
            
            Destroy(currentMovingBlock.gameObject);
            currentMovingBlock = null;
            return true;
        }

        private void handlePinchZoom(float delta)
        {
            // Pinch zoom is forwarded only while active. Pinch end is always forwarded.
            if (!_isActive) return;
        
            mapVisualizer.HandlePinchZoom(delta);
        }

        private void handlePinchEnd()
        {
            mapVisualizer.HandlePinchEnd();
        }

        public void HandleColorMode(GarvaRio.BlockColor blockColor)
        {
            _currentColorMode = blockColor;
            // The cast requires the current mode to be a BlockColorMode.
            _isEmptyColorMode = ((BlockColorMode)roomEditController.colorSelectController.currentMode).isEmptyMode;
        }
        
        private void handleZoom(int zoom)
        {
            switch (zoom)
            {
                case MapVisualizer.ZOOM_NONE:
                    DeActivate();
                    break;
                case MapVisualizer.ZOOM_DEFAULT:
                    DeActivate();
                    break;
                case MapVisualizer.ZOOM_ACTIVE:
                    Activate();
                    break;
            }
        }

        private void handleClick(GarvaRio.GridLocation loc)
        {
            // A touch during a drag neither selects a cell nor raises OnRelease.
            if (isDragging) return;
            selectLocation(loc);
            
            if(OnRelease != null) OnRelease();
        }

        private void handleLongPress(GarvaRio.GridLocation loc)
        {
            tryMoveBlock(loc);
        }

        private void handleBeginDrag(GarvaRio.GridLocation loc)
        {
            isDragging = true;
            if(OnPress != null) OnPress();
        }

        private void handleDrag(GarvaRio.GridLocation loc, Vector2 direction)
        {
            // The drag vector is inverted before shifting, so (3, -2) becomes (-3, 2).
            var dir = new Vector2(direction.x * -1, direction.y * -1);
            if (mapVisualizer.canSwitchRooms && _isEmptyColorMode)
            {
                // The map shifts once the pointer has moved past dragThreshold on either axis from
                // the drag start. With a threshold of 20 and 25 of horizontal movement it shifts
                // and skips selection.
                if (Mathf.Abs(lastPointerPosition.x - dragStartPosition.x) > dragThreshold ||
                    Mathf.Abs(lastPointerPosition.y - dragStartPosition.y) > dragThreshold)
                {
                    mapVisualizer.TryShift(dir);
                    return;
                }
            }

            // Below the threshold, or outside an empty colour mode, the drag selects the cell
            // under the pointer.
            selectLocation(loc, false);
        }

        private void handleDragEnd(GarvaRio.GridLocation loc)
        {
            isDragging = false;
            if(OnRelease != null) OnRelease();
        }

        private void handleDragEndOutside()
        {
            isDragging = false;
            // Ending a drag outside the grid clears the flag and raises OnRelease just as a normal
            // drag end does.
            if(OnRelease != null) OnRelease();
        }
    }
}
