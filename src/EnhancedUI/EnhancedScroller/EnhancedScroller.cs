using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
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
    /// <summary>
    /// Plain stand-in of the scroller: every cell is built at once (no virtualising), stacked down the
    /// scroll rect's content by the delegate's sizes, and kept for reuse by the next reload.
    /// </summary>
    public class EnhancedScroller : MonoBehaviour
    {
        public float spacing;
        public IEnhancedScrollerDelegate Delegate { get; set; }

        readonly List<EnhancedScrollerCellView> _active = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> _recycled = new List<EnhancedScrollerCellView>();

        RectTransform Container
        {
            get
            {
                var scrollRect = GetComponent<ScrollRect>();
                return scrollRect != null && scrollRect.content != null ? scrollRect.content : transform as RectTransform;
            }
        }

        /// <summary>
        /// A recycled cell of the prefab's identifier, else a new one under the content.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            var cell = _recycled.Find(c => c.cellIdentifier == cellPrefab.cellIdentifier);
            if (cell != null)
                _recycled.Remove(cell);
            else
                cell = Instantiate(cellPrefab.gameObject, Container).GetComponent<EnhancedScrollerCellView>();
            return cell;
        }

        public void ReloadData()
        {
            foreach (var cell in _active)
            {
                cell.gameObject.SetActive(false);
                _recycled.Add(cell);
            }
            _active.Clear();
            if (Delegate == null)
                return;
            float offset = 0f;
            int count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                var cell = Delegate.GetCellView(this, i, i);
                cell.cellIndex = cell.dataIndex = i;
                float size = Delegate.GetCellViewSize(this, i);
                if (cell.transform is RectTransform rect)
                {
                    rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -offset);
                    rect.sizeDelta = new Vector2(rect.sizeDelta.x, size);
                }
                offset += size + spacing;
                cell.transform.SetAsLastSibling();
                cell.gameObject.SetActive(true);
                _active.Add(cell);
            }
            if (Container != null)
                Container.sizeDelta = new Vector2(Container.sizeDelta.x, offset);
        }

        /// <summary>
        /// Destroys every cell, shown or kept for reuse.
        /// </summary>
        public void ClearAll()
        {
            foreach (var cell in _active)
                Destroy(cell.gameObject);
            foreach (var cell in _recycled)
                Destroy(cell.gameObject);
            _active.Clear();
            _recycled.Clear();
        }
    }
}
