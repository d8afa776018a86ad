// Stand-in for UnityEngine.EventSystems.EventSystem and its event data. There is no renderer: the
// hit test answers with the object under the pointer (StandIn.Pointer.Target) when it is an active
// UI object, i.e. it has a RectTransform and a raycast-target Graphic on it or above it, and no
// CanvasGroup above turns raycasts off. Selection sends OnSelect / OnDeselect as the engine does.
// UIEvents is the stand-in's delivery of an event to an object's handler components.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        [NonSerialized] GameObject m_Selected;
        [NonSerialized] bool m_Selecting;

        /// <summary>The first active EventSystem; one is made when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (s_Current == null || !s_Current.isActiveAndEnabled)
                    s_Current = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
            set => s_Current = value;
        }

        protected override void OnEnable()
        {
            if (s_Current == null) s_Current = this;
        }

        protected override void OnDisable()
        {
            if (s_Current == this) s_Current = null;
        }

        public GameObject currentSelectedGameObject => m_Selected == null ? null : m_Selected;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, null);

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == currentSelectedGameObject) return;
            m_Selecting = true;
            BaseEventData data = pointer ?? new BaseEventData(this);
            GameObject old = currentSelectedGameObject;
            if (old != null) UIEvents.Execute<IDeselectHandler>(old, h => h.OnDeselect(data));
            m_Selected = selected;
            if (selected != null) UIEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(data));
            m_Selecting = false;
        }

        public bool IsPointerOverGameObject() => UIEvents.IsUIHit(Pointer.Target);

        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();

        /// <summary>The pointer target and its ancestors that hold a raycast-target Graphic, nearest first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GameObject target = Pointer.Target;
            if (!UIEvents.IsUIHit(target)) return;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (!UIEvents.HasRaycastGraphic(t.gameObject) || UIEvents.Blocked(t.gameObject)) continue;
                raycastResults.Add(new RaycastResult
                {
                    gameObject = t.gameObject,
                    index = raycastResults.Count,
                    screenPosition = eventData.position,
                    worldPosition = t.position,
                });
            }
        }
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public bool dragging { get; set; }
        internal bool eligibleForClick { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public int index;
        public Vector2 screenPosition;
        public Vector3 worldPosition;
    }

    /// <summary>Delivers an event to the handler components of an object, as the engine's event system does.</summary>
    internal static class UIEvents
    {
        // Enabled behaviours on active objects receive events (plain components always do).
        static bool Receives(Component c) => !c.m_Destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled);

        internal static List<T> Handlers<T>(GameObject go) where T : class =>
            go == null || !go.activeInHierarchy ? new List<T>() : go.m_Components.Where(c => c is T && Receives(c)).Cast<T>().ToList();

        /// <summary>Calls every T handler on go; true when there was one.</summary>
        internal static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers) Engine.Guard(() => call(h));
            return handlers.Count > 0;
        }

        /// <summary>go or its nearest ancestor with a T handler.</summary>
        internal static GameObject HandlerOf<T>(GameObject go) where T : class
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        /// <summary>Sends the event to the nearest object from go upwards that handles it; that object or null.</summary>
        internal static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject h = HandlerOf<T>(go);
            if (h != null) Execute(h, call);
            return h;
        }

        /// <summary>A CanvasGroup on go or above (up to one that ignores its parents) turns raycasts off.</summary>
        internal static bool Blocked(GameObject go) => CanvasGroup.AnyOff(go.transform, g => g.blocksRaycasts, true);

        internal static bool HasRaycastGraphic(GameObject go) =>
            go.GetComponents<Graphic>().Any(g => g.isActiveAndEnabled && g.raycastTarget);

        internal static bool IsUIHit(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || !(go.transform is RectTransform) || Blocked(go)) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (HasRaycastGraphic(t.gameObject)) return true;
            return false;
        }
    }
}
