/*
 * Keeps a 13 by 13 grid of UIStoryTile markers that flag White cells in the current room.
 * Activate(bytes) walks a flat colour array and shows the marker for each White entry.
 * ActivateAtLocation and RemoveAtLocation toggle single cells, while ResetTiles and Dump hide them
 * all. Move re-parents the grid under another room view, centres it and hides every marker, so
 * markers reappear only through the Activate methods. The grid collapses to zero scale at the two
 * non-active zoom levels.
 */
using System;
using GarvaRio;
using UnityEngine;

namespace GameBuilder
{
    public class StoryBlockIndicators : MonoBehaviour
    {
        [Header("Wire Deps")]
        public MapVisualizer mapVisualizer;
        [HideInInspector] public RectTransform selfRect;
        public UnityEngine.Object tilePrefab;

        [HideInInspector] public UIStoryTile[,] tiles;
        
        // ////////// //
        // Core Stuff //
        // ////////// //

        private void Awake()
        {
            selfRect = transform as RectTransform;
        }

        private void Start()
        {
            init();
            // The tiles are built before the zoom subscription, so a zoom event never finds the
            // array empty.
            mapVisualizer.OnZoom += handleZoom;
        }

        private void OnDestroy()
        {
            mapVisualizer.OnZoom -= handleZoom;
        }
        
        public void Move(RectTransform parent)
        {
            selfRect.SetParent(parent);
            // The grid is centred on its new parent, and every marker is hidden so none from the
            // previous room remain.
            selfRect.anchoredPosition = Vector2.zero;
            ResetTiles();
        }
        
        // ////// //
        // States //
        // ////// //

        public void DeActivate()
        {
            selfRect.localScale = Vector3.zero;
        }

        public void Activate()
        {
        }

        public void ResetTiles()
        {
            for (var c = 0; c < 13; c++)
            {
                for (var r = 0; r < 13; r++)
                {
                    tiles[c, r].Hide();
                }
            }
        }
        
        // ///////////////// //
        // Private Functions //
        // ///////////////// //

        private void init()
        {
            tiles = new UIStoryTile[13, 13];
            for (var c = 0; c < 13; c++)
            {
                for (var r = 0; r < 13; r++)
                {
                    var pip = Instantiate(tilePrefab) as GameObject;
                    pip.transform.SetParent(selfRect);
                    pip.transform.localScale = Vector3.one;

                    var pipRect = pip.transform as RectTransform;
                    // Rows sit 0.75 units higher than the enemy and input grids, which use r - 6.
                    // Row 0 lands at -5.25 and row 12 at 6.75.
                    pipRect.anchoredPosition = new Vector2(c - 6f, r - 5.25f);
                        
                    var tileRef = pip.GetComponent<UIStoryTile>();
                    // This must follow the positioning, because the tile takes its current
                    // anchored position as the origin of its bounce.
                    tileRef.Init(new GridLocation(c, r), this);
                    tiles[c, r] = tileRef;
                    tiles[c, r].Hide();
                }
            }
        }
        
        // ////////////////// //
        // Tile Manipulation //
        // ////////////////// //

        public void Activate(byte[] bytes)
        {
            // Each byte is read as a BlockColor, and index i maps to a cell on a grid 13 wide.
            // Only White entries are shown, and markers for other entries are left as they are,
            // not hidden.
            for (var i = 0; i < bytes.Length; i++)
            {
                var color = (BlockColor)bytes[i];
                if (color == BlockColor.White)
                {
                    var gridLoc = Utils.GetGridLocationFromIndex(i, 13);
                    tiles[gridLoc.c, gridLoc.r].Show();
                }
            }
        }

        public void ActivateAtLocation(GridLocation loc)
        {
            tiles[loc.c, loc.r].Show();
        }

        public void RemoveAtLocation(GridLocation loc)
        {
            tiles[loc.c, loc.r].Hide();
        }

        public void Dump()
        {
            // This hides every marker, exactly as ResetTiles does.
            for (var c = 0; c < 13; c++)
            {
                for (var r = 0; r < 13; r++)
                {
                    tiles[c, r].Hide();
                }
            }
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
    }
}
