/*
 * Serves as the base mode for room edit panels that list UIBuilderOption entries in a horizontal
 * ScrollRect. Init must run first, because it finds the GridLayoutGroup that ScrollToIndex reads.
 * ClearOptions detaches the list. PostPopulate works on whatever options holds when it is called:
 * it selects the first entry and fits and scrolls the content, or shows the autoType message when
 * the list is empty. HandleOptionClick keeps a single current option active.
 */
using System.Collections.Generic;
using DG.Tweening;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameBuilder
{
    public class RoomEditMode : Mode
    {
        [Header("Wire Deps")]
        public RoomInputReceiver inputReceiver;
        public BuildManager buildManager;
        public ColorSelectController colorSelectController;
        public MapVisualizer mapVisualizer;
        public AutoType autoType;

        [Header("Data")]
        public ScrollRect scrollRect;
        /// <summary>
        /// This is found among scrollRect's children in Init. ScrollToIndex throws if it runs
        /// before Init.
        /// </summary>
        [HideInInspector] public GridLayoutGroup grid;
        [HideInInspector] public List<UIBuilderOption> options;

        [Header("UI")]
        public Object optionPrefab;
        public Image[] outlines;

        [HideInInspector] public UIBuilderOption currentOption;

        public Color baseOutlineColor = new(0.470588235f, 0.470588235f, 0.470588235f, 1);

        // ////////// //
        // Core Stuff //
        // ////////// //

        public override void Init()
        {
            grid = scrollRect.GetComponentInChildren<GridLayoutGroup>();

            base.Init();
        }

        public override void Enter()
        {
            base.Enter();
        }

        public override void Exit()
        {
            base.Exit();
        }

        // /////////// //
        // Populating //
        // /////////// //

        public virtual void ClearOptions()
        {
            // Each option is unsubscribed before the list is cleared, so stale entries can no
            // longer change currentOption. The option objects themselves are not destroyed here.
            for (var i = 0; i < options.Count; i++)
            {
                options[i].OnClick -= HandleOptionClick;
            }
            options.Clear();
            currentOption = null;
            // The empty-list message is hidden by zero scale. PostPopulate shows it again only
            // when no options were added.
            autoType.rect.localScale = Vector3.zero;
        }
        
        public virtual void PopulateOptions()
        {
            ClearOptions();
        }

        public virtual void PostPopulate(string customText = null)
        {
            // Non-empty custom text replaces autoType's text. Null or empty text restores the
            // original.
            if (!string.IsNullOrEmpty(customText))
            {
                autoType.ResetText(customText);
            }
            else
            {
                autoType.OriginalText();
            }
            
            // The first option becomes current and active. The content is then resized
            // horizontally and scrolled to its left edge, where 0 is the start.
            if (options.Count > 0)
            {
                currentOption = options[0];
                options[0].Activate();
                
                GarvaRio.Utils.ScrollRect_FitContent_Horizontal(scrollRect.content);
                scrollRect.horizontalNormalizedPosition = 0;
            }
            else
            {
                // With nothing to list, the message is scaled up and autoType is run.
                autoType.rect.localScale = Vector3.one;
                autoType.Run();
            }
        }

        public void ScrollToIndex(int index)
        {
            // Example: index 2, cell width 100, spacing 10, left padding 5 gives 2*(100+10)+5 =
            // 225.
            float pos = index * (grid.cellSize.x + grid.spacing.x) + grid.padding.left;

            // The value is a fraction of the content width; 225 over a width of 450 gives 0.5.
            float percentage = pos / scrollRect.content.sizeDelta.x;
            scrollRect.horizontalNormalizedPosition = percentage;
        }

        // ///////////// //
        // Customization //
        // ///////////// //

        public virtual void CustomizeLocation(GridLocation loc)
        {
        }
        
        // ////////////////// //
        // Option Interaction //
        // ////////////////// //

        protected void HandleOptionClick(UIBuilderOption option)
        {
            // The previous option is deactivated only when it exists and differs from the new one.
            // Clicking the current option again just re-activates it.
            if (currentOption != null && currentOption != option)
            {
                currentOption.DeActivate();
            }
            currentOption = option;
            currentOption.Activate();
        }
    }
}
