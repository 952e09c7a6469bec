// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): a drag moves the content within the viewport's bounds, inertia carries it on,
// normalized positions as Unity computes them.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, there is no scroll-wheel handling, scrollbar linking or
    /// elasticity setting.
    /// </summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 pointerStart, contentStart, prevPosition, m_Velocity;
        bool dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalized(0), GetNormalized(1));
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }
        public void StopMovement() => m_Velocity = Vector2.zero;

        // The content's bounds in the view's space; content smaller than the view counts as view-sized, placed by its pivot.
        Rect ContentBounds()
        {
            if (m_Content == null) return default;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector2 min = Vector2.positiveInfinity, max = Vector2.negativeInfinity;
            foreach (Vector3 c in corners)
            {
                Vector2 p = viewRect.InverseTransformPoint(c);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            Vector2 size = max - min, centre = (min + max) * 0.5f, view = viewRect.rect.size;
            for (int axis = 0; axis < 2; axis++)
                if (view[axis] > size[axis])
                {
                    centre[axis] -= (view[axis] - size[axis]) * (m_Content.pivot[axis] - 0.5f);
                    size[axis] = view[axis];
                }
            return new Rect(centre - size * 0.5f, size);
        }

        // How far the content, moved by delta, must move back to stay within the view.
        Vector2 Offset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted) return offset;
            Rect c = ContentBounds(), v = viewRect.rect;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical) continue;
                float minOffset = v.min[axis] - (c.min[axis] + delta[axis]), maxOffset = v.max[axis] - (c.max[axis] + delta[axis]);
                if (minOffset < -0.001f) offset[axis] = minOffset;
                else if (maxOffset > 0.001f) offset[axis] = maxOffset;
            }
            return offset;
        }

        void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 old = m_Content.anchoredPosition;
            if (!horizontal) position.x = old.x;
            if (!vertical) position.y = old.y;
            if (position == old) return;
            m_Content.anchoredPosition = position;
            // This fires at once on each move. Unity raises onValueChanged from LateUpdate, at
            // most once a frame, whenever the content's position or either set of bounds changed
            // since the last frame.
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        float GetNormalized(int axis)
        {
            Rect c = ContentBounds(), v = viewRect.rect;
            if (c.size[axis] <= v.size[axis]) return v.min[axis] > c.min[axis] ? 1f : 0f;
            return (v.min[axis] - c.min[axis]) / (c.size[axis] - v.size[axis]);
        }

        void SetNormalized(float value, int axis)
        {
            if (m_Content == null) return;
            Rect c = ContentBounds(), v = viewRect.rect;
            Vector2 p = m_Content.anchoredPosition;
            float target = p[axis] + v.min[axis] - value * (c.size[axis] - v.size[axis]) - c.min[axis];
            if (Mathf.Abs(p[axis] - target) <= 0.01f) return;
            p[axis] = target;
            m_Content.anchoredPosition = p;
            m_Velocity[axis] = 0f;
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        bool Local(PointerEventData e, out Vector2 local) =>
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, e.position, RectTransformUtility.CanvasCamera(transform), out local);

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => m_Velocity = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null || eventData.button != PointerEventData.InputButton.Left || !Local(eventData, out pointerStart)) return;
            contentStart = m_Content.anchoredPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive() || !Local(eventData, out Vector2 local)) return;
            Vector2 position = contentStart + local - pointerStart;
            // Elastic content is held at the edge during a drag, as Clamped content is. Unity lets
            // Elastic content overshoot with rubber-band resistance scaled by the view size.
            SetContentAnchoredPosition(position + Offset(position - m_Content.anchoredPosition));
        }

        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;

        // Elastic content springs back at once (as clamped); inertia decelerates as Unity's does.
        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (!dragging && m_Velocity != Vector2.zero)
            {
                if (!inertia) m_Velocity = Vector2.zero;
                m_Velocity *= Mathf.Pow(decelerationRate, dt);
                if (Mathf.Abs(m_Velocity.x) < 1f) m_Velocity.x = 0f;
                if (Mathf.Abs(m_Velocity.y) < 1f) m_Velocity.y = 0f;
                Vector2 position = m_Content.anchoredPosition + m_Velocity * dt, offset = Offset(position - m_Content.anchoredPosition);
                if (offset.x != 0f) m_Velocity.x = 0f;
                if (offset.y != 0f) m_Velocity.y = 0f;
                SetContentAnchoredPosition(position + offset);
            }
            if (dragging && inertia) m_Velocity = Vector2.Lerp(m_Velocity, (m_Content.anchoredPosition - prevPosition) / dt, dt * 10f);
            prevPosition = m_Content.anchoredPosition;
        }
    }
}
