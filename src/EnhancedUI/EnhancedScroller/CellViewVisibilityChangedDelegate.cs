/*
 * Callback signature that takes one EnhancedScrollerCellView and returns nothing.
 */
namespace EnhancedUI.EnhancedScroller
{
    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);
}
