using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.Events;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// This delegate is used for receiving a scroll event
    /// </summary>
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);

    /// <summary>
    /// This delegate is used for receiving an event when the scroll state changes
    /// </summary>
    public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

    /// <summary>
    /// This delegate is used for receiving an event when the tweening state changes
    /// </summary>
    public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);

    /// <summary>
    /// This delegate is used for receiving an event when the scroller snaps to a cell
    /// </summary>
    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);
}
