// Stand-in for UnityEngine.UI.ScrollRect. No layout runs, so the scrollable range on each axis is
// the content's size less the viewport's (its own rect when no viewport is set). The normalized
// positions are kept (0..1; vertical 1 is the top) and setting them moves the content over that
// range. Dragging moves the content with the pointer on the enabled axes, clamped to the range
// unless the movement is unrestricted; after a drag the content glides on with its velocity,
// slowing by decelerationRate per second, when inertia is on. onValueChanged is raised in
// LateUpdate when the normalized position changed during the frame, as in the engine. A scrollbar
// set for an axis follows the position, and moving the scrollbar scrolls.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Content;
        RectTransform m_Viewport;
        Scrollbar m_HorizontalScrollbar;
        Scrollbar m_VerticalScrollbar;
        bool m_Horizontal = true;
        bool m_Vertical = true;
        MovementType m_MovementType = MovementType.Elastic;
        bool m_Inertia = true;
        float m_DecelerationRate = 0.135f;
        Vector2 m_Normalized = new Vector2(0, 1);
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] Vector2 m_Velocity, m_Moved, m_Reported = new Vector2(0, 1);
        [NonSerialized] bool m_Dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set { m_HorizontalScrollbar = value; Listen(value, 0); } }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set { m_VerticalScrollbar = value; Listen(value, 1); } }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public float decelerationRate { get => m_DecelerationRate; set => m_DecelerationRate = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            set
            {
                SetNormalized(0, value.x);
                SetNormalized(1, value.y);
            }
        }

        public float horizontalNormalizedPosition { get => m_Normalized.x; set => SetNormalized(0, value); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => SetNormalized(1, value); }

        public void StopMovement() => m_Velocity = Vector2.zero;

        RectTransform ViewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        // How far the content can move on an axis: its size less the view's.
        float Range(int axis)
        {
            if (m_Content == null || ViewRect == null) return 0;
            float size = m_Content.rect.size[axis] * m_Content.localScale[axis] - ViewRect.rect.size[axis];
            return Mathf.Max(0, size);
        }

        // The content's scroll offset from the start (left / top) on an axis.
        float Offset(int axis, float normalized) => (axis == 0 ? normalized : 1 - normalized) * Range(axis);

        void SetNormalized(int axis, float value)
        {
            value = Mathf.Clamp01(value);
            float old = m_Normalized[axis];
            if (old == value) return;
            MoveContent(axis, Offset(axis, value) - Offset(axis, old));
            m_Normalized[axis] = value;
            SyncScrollbar(axis);
        }

        void Listen(Scrollbar bar, int axis)
        {
            if (bar != null) bar.onValueChanged.AddListener(v => SetNormalized(axis, v));
        }

        void SyncScrollbar(int axis)
        {
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (bar != null) bar.Set(m_Normalized[axis], false);
        }

        protected override void Awake()
        {
            Listen(m_HorizontalScrollbar, 0);
            Listen(m_VerticalScrollbar, 1);
        }

        // Moving the scroll offset forward moves the content left (x) or up (y).
        void MoveContent(int axis, float offsetChange)
        {
            if (m_Content == null || offsetChange == 0) return;
            Vector3 p = m_Content.localPosition;
            if (axis == 0) p.x -= offsetChange;
            else p.y += offsetChange;
            m_Content.localPosition = p;
        }

        // Moves the content by a drag or glide delta; false when an end of the range stopped it.
        bool Scroll(int axis, float contentDelta)
        {
            float range = Range(axis);
            if (range <= 0 || contentDelta == 0) return contentDelta == 0;
            float old = Offset(axis, m_Normalized[axis]);
            float wanted = old + (axis == 0 ? -contentDelta : contentDelta);
            float offset = m_MovementType == MovementType.Unrestricted ? wanted : Mathf.Clamp(wanted, 0, range);
            MoveContent(axis, offset - old);
            m_Moved[axis] += axis == 0 ? old - offset : offset - old;
            float n = offset / range;
            m_Normalized[axis] = axis == 0 ? n : 1 - n;
            SyncScrollbar(axis);
            return offset == wanted;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Dragging = true;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            Vector2 d = eventData.delta;
            Canvas c = GetComponentInParent<Canvas>();
            if (c != null && c.scaleFactor > 0) d /= c.scaleFactor;
            if (m_Horizontal) Scroll(0, d.x);
            if (m_Vertical) Scroll(1, d.y);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (m_Dragging)
            {
                if (dt > 0) m_Velocity = m_Moved / dt;
            }
            else if (m_Velocity != Vector2.zero)
            {
                if (!m_Inertia) m_Velocity = Vector2.zero;
                for (int axis = 0; axis < 2 && m_Inertia; axis++)
                {
                    float v = m_Velocity[axis] * Mathf.Pow(m_DecelerationRate, dt);
                    if (Mathf.Abs(v) < 1 || !Scroll(axis, v * dt)) v = 0;
                    m_Velocity[axis] = v;
                }
            }
            m_Moved = Vector2.zero;
            if (m_Normalized != m_Reported)
            {
                m_Reported = m_Normalized;
                m_OnValueChanged.Invoke(m_Normalized);
            }
        }

        protected override void OnEnable() => m_Reported = m_Normalized;

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
        }
    }
}
