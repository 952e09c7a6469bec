/*
 * Represents a story marker on one grid cell. It bobs while shown and, when clicked while shown,
 * asks the map visualizer reached through its container to configure the story block at its cell.
 * Init stores the container and location and builds a looping tween from the tile's current
 * position. Show and Hide scale the tile and play or rewind that tween, so both require Init to
 * have run first.
 */
using DG.Tweening;
using GarvaRio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameBuilder
{
    [RequireComponent(typeof(Image))]
    public class UIStoryTile : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [HideInInspector] public Image uiImage;
        [HideInInspector] public RectTransform rect;
        [HideInInspector] public StoryBlockIndicators container;

        [Header("State Tracking")] 
        public bool isActive;
        
        [Header("Data")]
        public GridLocation gridLocation;
        private Vector2 _startingPos;

        Tweener _bounce;
        
        // ////////// //
        // Core Stuff //
        // ////////// //
        
        private void Awake()
        {
            rect = transform as RectTransform;
            uiImage = GetComponent<Image>();
        }

        public void Init(GridLocation loc, StoryBlockIndicators container)
        {
            this.container = container;
            gridLocation = loc;
    
            // The tile must already be positioned, because the bounce is built relative to this
            // point.
            _startingPos = rect.anchoredPosition;

            // The tween runs 0.1 units upward over 0.4 s and loops forever back and forth.
            _bounce = rect.DOAnchorPos(_startingPos + new Vector2(0,0.1f), 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        }

        // ////// //
        // Disabling
        //////////
        public void Show()
        {
            isActive = true;
            rect.localScale = Vector3.one;
            // Show also enables clicks by setting isActive.
            _bounce.Play();
        }

        public void Hide()
        {
            isActive = false;
            // Rewound (paused at the start), not killed, so a later Show plays the bounce again.
            _bounce.Rewind();
            rect.localScale = Vector3.zero;
        }

        public void OnPointerDown(PointerEventData ev)
        {
            
        }

        public void OnPointerUp(PointerEventData ev)
        {
        }

        public void OnPointerClick(PointerEventData ev)
        {
            // Clicks on a hidden marker are ignored.
            if (!isActive) return;
            
            container.mapVisualizer.ConfigureStoryBlock(gridLocation);
        }
    }
}
