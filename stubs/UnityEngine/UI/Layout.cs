// Stand-in for Unity UI's layout (UnityEngine.UI layout groups, LayoutElement, ContentSizeFitter, LayoutRebuilder, RectOffset): a plain
// layout of the active children by their preferred sizes (LayoutElement, nested group, text, else their own size), spacing and padding,
// run in LateUpdate each frame and on ForceRebuildLayoutImmediate.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
        public float flexibleHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get; set; }
        protected RectTransform rectTransform => transform as RectTransform;

        protected List<RectTransform> Children()
        {
            var list = new List<RectTransform>();
            foreach (Transform t in transform)
            {
                var le = t.GetComponent<LayoutElement>();
                if (t is RectTransform rt && t.gameObject.activeInHierarchy && !(le != null && le.enabled && le.ignoreLayout)) list.Add(rt);
            }
            return list;
        }

        internal static float Preferred(RectTransform rt, int axis)
        {
            var le = rt.GetComponent<LayoutElement>();
            float p = le == null || !le.enabled ? -1f : axis == 0 ? le.preferredWidth : le.preferredHeight;
            if (p >= 0f) return p;
            var g = rt.GetComponent<LayoutGroup>();
            if (g != null && g.enabled) return g.PreferredSize()[axis];
            var text = rt.GetComponent<TMPro.TMP_Text>();
            if (text != null && text.enabled) return axis == 0 ? text.preferredWidth : text.preferredHeight;
            // Unity counts a child with no layout element as size 0 and takes the larger of min
            // and preferred size. This stub uses the child's current rect size and ignores min
            // sizes.
            return rt.rect.size[axis];
        }

        // Where the remaining space puts the content along an axis (0: start, 0.5: middle, 1: end), from childAlignment.
        protected float Align(int axis) => axis == 0 ? (int)childAlignment % 3 * 0.5f : (int)childAlignment / 3 * 0.5f;

        protected static void Place(RectTransform child, float x, float y, float w, float h)
        {
            child.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, x, w);
            child.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, y, h);
        }

        public abstract Vector2 PreferredSize();
        internal abstract void Arrange();
        protected virtual void LateUpdate() => Arrange();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        internal int axis;
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;

        public override Vector2 PreferredSize()
        {
            List<RectTransform> list = Children();
            Vector2 size = Vector2.zero;
            foreach (RectTransform c in list)
            {
                size[axis] += Preferred(c, axis);
                size[1 - axis] = Mathf.Max(size[1 - axis], Preferred(c, 1 - axis));
            }
            size[axis] += spacing * Mathf.Max(0, list.Count - 1);
            return size + new Vector2(padding.horizontal, padding.vertical);
        }

        internal override void Arrange()
        {
            List<RectTransform> list = Children();
            Vector2 inner = rectTransform.rect.size - new Vector2(padding.horizontal, padding.vertical);
            bool expand = axis == 0 ? childForceExpandWidth && childControlWidth : childForceExpandHeight && childControlHeight;
            bool fill = axis == 0 ? childForceExpandHeight && childControlHeight : childForceExpandWidth && childControlWidth;
            float used = PreferredSize()[axis] - (axis == 0 ? padding.horizontal : padding.vertical), extra = Mathf.Max(0f, inner[axis] - used);
            float pos = expand || list.Count == 0 ? 0f : extra * Align(axis);
            foreach (RectTransform c in list)
            {
                float main = Preferred(c, axis) + (expand ? extra / list.Count : 0f), cross = fill ? inner[1 - axis] : Preferred(c, 1 - axis);
                float crossPos = (inner[1 - axis] - cross) * Align(1 - axis);
                if (axis == 0) Place(c, padding.left + pos, padding.top + crossPos, main, cross);
                else Place(c, padding.left + crossPos, padding.top + pos, cross, main);
                pos += main + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { public HorizontalLayoutGroup() { axis = 0; } }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { public VerticalLayoutGroup() { axis = 1; } }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        int Columns(int n)
        {
            if (constraint == Constraint.FixedColumnCount) return Mathf.Max(1, constraintCount);
            if (constraint == Constraint.FixedRowCount) return Mathf.Max(1, Mathf.CeilToInt(n / (float)Mathf.Max(1, constraintCount)));
            float width = rectTransform.rect.width - padding.horizontal + spacing.x;
            return Mathf.Max(1, Mathf.FloorToInt(width / (cellSize.x + spacing.x) + 0.001f));
        }

        public override Vector2 PreferredSize()
        {
            int n = Children().Count, cols = Mathf.Min(Columns(n), Mathf.Max(1, n)), rows = Mathf.CeilToInt(n / (float)cols);
            return new Vector2(padding.horizontal + cols * cellSize.x + (cols - 1) * spacing.x, padding.vertical + rows * cellSize.y + Mathf.Max(0, rows - 1) * spacing.y);
        }

        /// <summary>
        /// Cells always start at the top-left padding corner and fill row by row. Unity's grid also
        /// offsets the whole block by childAlignment and follows startCorner and startAxis.
        /// </summary>
        internal override void Arrange()
        {
            List<RectTransform> list = Children();
            int cols = Columns(list.Count);
            for (int i = 0; i < list.Count; i++)
                Place(list[i], padding.left + i % cols * (cellSize.x + spacing.x), padding.top + i / cols * (cellSize.y + spacing.y), cellSize.x, cellSize.y);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        internal void Fit()
        {
            var rt = (RectTransform)transform;
            // MinSize also fits to the preferred size here. Unity sizes to the minimum size in
            // that mode.
            if (horizontalFit != FitMode.Unconstrained) rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, LayoutGroup.Preferred(rt, 0));
            if (verticalFit != FitMode.Unconstrained) rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, LayoutGroup.Preferred(rt, 1));
        }
        protected virtual void LateUpdate() => Fit();
    }

    public static class LayoutRebuilder
    {
        // Children first (their sizes), then this one's size and its children's places.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            foreach (Transform t in layoutRoot)
                if (t is RectTransform rt) ForceRebuildLayoutImmediate(rt);
            var fitter = layoutRoot.GetComponent<ContentSizeFitter>();
            if (fitter != null && fitter.enabled) fitter.Fit();
            var group = layoutRoot.GetComponent<LayoutGroup>();
            if (group != null && group.enabled) group.Arrange();
        }
        /// <summary>
        /// This does nothing here, unlike Unity, which queues the layout root for a rebuild at the
        /// end of the frame. This stub's groups and fitters redo their layout every LateUpdate.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
