// Stand-in for EnhancedUI's EnhancedScrollerCellView: the base of a list cell that the scroller reuses.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        /// <summary>
        /// Cells are reused only for a prefab with the same identifier.
        /// </summary>
        public string cellIdentifier;
        [HideInInspector]
        public int cellIndex, dataIndex;
    }
}
