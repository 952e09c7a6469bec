/*
 * Builds a 13 by 13 grid of UIEnemyTile instances from tilePrefab when Start runs, and lets
 * callers show an enemy sprite in a cell or clear it by GridLocation. Awake caches selfRect before
 * Start uses it as the parent for every tile. Start builds the tiles before it subscribes to zoom
 * changes, so a zoom event never finds the array empty. The container listens to mapVisualizer
 * zoom events and collapses to zero scale at the two non-active zoom levels.
 */
using GarvaRio;
using UnityEngine;

namespace GameBuilder
{
    public class EnemyContainer : MonoBehaviour
    {
        [Header("Wire Deps")]
        public MapVisualizer mapVisualizer;
        public RoomEditController roomEditController;
        [HideInInspector] public RectTransform selfRect;
        public Object tilePrefab;

        /// <summary>
        /// Indexed [column, row]. It stays null until Start has run, so any tile call made before
        /// that throws.
        /// </summary>
        [HideInInspector] public UIEnemyTile[,] tiles;
        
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
            mapVisualizer.OnZoom += handleZoom;
        }

        private void OnDestroy()
        {
            mapVisualizer.OnZoom -= handleZoom;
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
            // The fixed bound of 13 matches the size built in init.
            for (var c = 0; c < 13; c++)
            {
                for (var r = 0; r < 13; r++)
                {
                    tiles[c, r].Reset();
                }
            }
        }
        
        // ///////////////// //
        // Private Functions //
        // ///////////////// //

        private void init()
        {
            tiles = new UIEnemyTile[13, 13];
            for (var c = 0; c < 13; c++)
            {
                for (var r = 0; r < 13; r++)
                {
                    var pip = Instantiate(tilePrefab) as GameObject;
                    pip.transform.SetParent(selfRect);
                    // Scale is set back to one because SetParent keeps world scale by default,
                    // which would alter the local scale under a scaled parent.
                    pip.transform.localScale = Vector3.one;

                    var pipRect = pip.transform as RectTransform;
                    // Each cell is one unit apart, centred on the middle cell: column 0 sits at
                    // -6, column 6 at 0 and column 12 at 6.
                    pipRect.anchoredPosition =
                        new Vector2(c - 6f, r - 6f);
                    
                    var tileRef = pip.GetComponent<UIEnemyTile>();
                    tileRef.Init(new GridLocation(c, r));
                    tiles[c, r] = tileRef;
                    tiles[c, r].Reset();
                }
            }
        }
        
        // ////////////////// //
        // Tile Manipulation //
        // ////////////////// //

        public void RemoveEnemyAtLocation(GridLocation loc)
        {
            // Reset collapses the tile to zero scale and clears its project.
            tiles[loc.c, loc.r].Reset();
        }

        public void SetEnemyAtLocation(GridLocation loc, Project p, EnemyStill enemyStill)
        {
            // The tile only becomes visible again because SetSprite gives it a nonzero,
            // aspect-fitted scale.
            tiles[loc.c, loc.r].Init(enemyStill, p);
        }
        
        private void handleZoom(int zoom)
        {
            // ZOOM_NONE and ZOOM_DEFAULT both collapse the container. Any value other than the
            // three constants is ignored.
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
