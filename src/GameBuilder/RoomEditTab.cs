/*
 * Acts as a tab button on the room edit screen. A click forwards to controller.SwapTab, which
 * deactivates the other tabs and calls Activate on this one. Activate fades the overlay out over
 * 0.2 s and raises the tab in sibling order. DeActivate fades the overlay to half opacity and
 * moves the tab to the first sibling, so it draws behind the others.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GameBuilder
{
    [RequireComponent(typeof(UIButton))]
    [RequireComponent(typeof(Image))]
    public class RoomEditTab : MonoBehaviour
    {
        [HideInInspector] public RectTransform rect;

        [Header("Wire Deps")] 
        public RoomEditController controller;
        
        private Image _outline;
        private UIButton _uiButton;
        private RectTransform _parentRect;

        public Image overlay;
        public bool isActive;

        // ////////// //
        // Core Stuff //
        // ////////// //

        private void Awake()
        {
            _outline = GetComponent<Image>();
            _uiButton = GetComponent<UIButton>();
            rect = transform as RectTransform;
            // The parent is cached because Activate positions this tab using the parent's child
            // count.
            _parentRect = rect.parent as RectTransform;
        }

        private void Start()
        {
            _uiButton.OnClick += handleClick;

            // A tab marked active in the inspector activates itself directly, without going
            // through controller.SwapTab.
            if (isActive)
            {
                Activate();
            }
        }

        private void OnDestroy()
        {
            _uiButton.OnClick -= handleClick;
        }

        // ////////////////// //
        // State Manipulation //
        // ////////////////// //

        public void Activate()
        {
            overlay.DOFade(0, 0.2f).Play();
            // Later siblings draw on top. With 5 children the tab moves to index 3, which leaves
            // the last slot to whatever child is there.
            rect.SetSiblingIndex(_parentRect.childCount - 2);
            isActive = true;
        }

        public void DeActivate()
        {
            overlay.DOFade(0.5f, 0.2f).Play();
            rect.SetAsFirstSibling();
            isActive = false;
        }

        // ///////////// //
        // Input Handler //
        // ///////////// //

        private void handleClick()
        {
            SwapTab();
        }
        
        public void SwapTab()
        {
            controller.SwapTab(this);
        }
    }
}
