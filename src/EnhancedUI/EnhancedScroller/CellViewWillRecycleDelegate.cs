/*
 * Void callback signature that is handed a single EnhancedScrollerCellView argument.
 */
namespace EnhancedUI.EnhancedScroller
{
    public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);
}
