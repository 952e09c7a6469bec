/// <summary>
/// This interface is used to pass cell views to the scroller controller.
/// </summary>
namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// GetCellViewSize returns one length taken along the scroll direction, so a vertical list
    /// reads it as height and a horizontal one as width. GetCellView gets a dataIndex for the data
    /// and a separate cellIndex, which need not match.
    /// </summary>
    public interface IEnhancedScrollerDelegate
    {
        /// <summary>
        /// This function returns the data that serves as a proxy for the data
        /// used in setting up the table cells for display. This data is passed into
        /// the GetCellView function so that an EnhancedScrollerCellView instance can be built for display.
        /// </summary>
        /// <returns>Return the number of elements in the list to the scroller.</returns>
        int GetNumberOfCells(EnhancedScroller scroller);

        /// <summary>
        /// This function returns the width/height of the cell based on the data index. It is up to the
        /// delegate to configure element size based on the data index and pass it back as the result.
        /// </summary>
        /// <returns>Size of the cell in relation to the scroll direction.</returns>
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        /// <summary>
        /// This function is passed the necessary info to build a proper cell and returns
        /// the cell view that will be placed into view based on the data_index
        /// </summary>
        /// <returns>The instance the scroller will use as a cell in the list.</returns>
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }
}
