/*
 * Represents one cell of the enemy overlay grid. Init(loc) records the cell and starts hidden.
 * Init(still, project) stores the project and shows the enemy's sprite. Reset hides the tile by
 * zero scale and clears its project. SetSprite makes the tile visible again with a scale that
 * keeps the sprite's aspect ratio.
 */
using DG.Tweening;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameBuilder
{
    [RequireComponent(typeof(Image))]
    public class UIEnemyTile : MonoBehaviour
    {
        [HideInInspector] public Image uiImage;
        [HideInInspector] public RectTransform rect;
        [HideInInspector] public EnemyContainer enemyContainer;

        [Header("State Tracking")] 
        public bool isActive;
        
        [Header("Data")]
        public GridLocation gridLocation;
        public Project decoProject;
        public EnemyStill enemyStill;
        public BlockColor underlyingColor = BlockColor.Purple;
        
        // ////////// //
        // Core Stuff //
        // ////////// //
        
        private void Awake()
        {
            rect = transform as RectTransform;
            uiImage = GetComponent<Image>();
        }

        // ////// //
        // States //
        // ////// //

        public void Init(GridLocation loc)
        {
            gridLocation = loc;
            // Every new tile starts hidden.
            Reset();
        }
        
        public void Init(EnemyStill still, Project project)
        {
            // gridLocation is left unchanged. Visibility comes only from the scale set in
            // SetSprite.
            decoProject = project;
            SetSprite(still.sprite);
        }
        
        public void Reset()
        {
            isActive = false;

            decoProject = null;

            rect.localScale = Vector3.zero;
        }

        public void SetSprite(Sprite sprite)
        {
            uiImage.sprite = sprite;
            // The colour is set to white so the sprite shows untinted.
            uiImage.color = Color.white;
            float width = sprite.rect.width;
            float height = sprite.rect.height;
            // The longer side keeps scale 1 and the shorter side shrinks. 200x100 gives (1, 0.5,
            // 1), 50x100 gives (0.5, 1, 1), and a square falls to the else branch and gives (1, 1,
            // 1).
            if (width > height)
            {
                rect.localScale = new Vector3(1, height / width, 1);
            }
            else
            {
                rect.localScale = new Vector3(width / height, 1, 1);
            }
        }
    }
}
