// The stand-in device's pointer and keys. A gesture (click, drag, typing) is a few steps, one per
// frame, run at the start of the frame so that the scripts' Update sees the press as in the
// engine. The pointer's target is the object the input line names: there is no renderer, so the
// engine's hit tests (EventSystem) answer with that object. The pointer is put at the object's
// screen point: a UI object's RectTransform world position (x, y), another object's projection by
// the main camera (the screen's centre without one).
// The UI events go as the engine's input module sends them: enter / exit to the objects the
// pointer comes into or leaves (with their ancestors), down to the nearest handler upwards, up
// and click to the object that took the press (click only when the release is over the same
// click handler and no drag took the press over), begin drag / drag / end drag to the nearest
// drag handler of the pressed object, drop to the nearest drop handler under the release.
// Handlers are enabled components on active objects; an object under a CanvasGroup that does
// not block raycasts gets no events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class Pointer
    {
        const int DragFrames = 4;
        static readonly Queue<Action> s_Steps = new Queue<Action>();
        static readonly List<GameObject> s_Hovered = new List<GameObject>();
        static PointerEventData s_Data;

        /// <summary>The object under the pointer, as the last input line named it.</summary>
        public static GameObject Target { get; set; }

        public static bool Busy => s_Steps.Count > 0;

        internal static void Tick()
        {
            if (s_Steps.Count > 0) Engine.Guard(s_Steps.Dequeue());
        }

        public static void Reset()
        {
            s_Steps.Clear();
            s_Hovered.Clear();
            s_Data = null;
            Target = null;
        }

        /// <summary>Where go is on the screen: a UI object's world position, another object's projection by the main camera.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            if (go != null && go.transform is RectTransform) return go.transform.position;
            Camera cam = go == null ? null : Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        // The object that takes pointer events at the target: none when it is gone or raycasts are off there.
        static GameObject Over(GameObject go) => go != null && go.activeInHierarchy && !UIEvents.Blocked(go) ? go : null;

        // Moves the pointer onto go at pos, sending exit and enter as the hovered objects change.
        static GameObject MoveTo(GameObject go, Vector2 pos)
        {
            Target = go;
            Input.mousePosition = new Vector3(pos.x, pos.y, 0);
            s_Data.delta = pos - s_Data.position;
            s_Data.position = pos;
            GameObject over = Over(go);
            s_Data.pointerCurrentRaycast = over == null ? new RaycastResult()
                : new RaycastResult { gameObject = over, screenPosition = pos, worldPosition = over.transform.position };
            var chain = new List<GameObject>();
            for (Transform t = over == null ? null : over.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            foreach (GameObject old in s_Hovered)
                if (old != null && !chain.Contains(old)) UIEvents.Execute<IPointerExitHandler>(old, h => h.OnPointerExit(s_Data));
            s_Data.pointerEnter = over;
            foreach (GameObject g in chain)
                if (!s_Hovered.Contains(g)) UIEvents.Execute<IPointerEnterHandler>(g, h => h.OnPointerEnter(s_Data));
            s_Hovered.Clear();
            s_Hovered.AddRange(chain);
            return over;
        }

        static void Press(GameObject go)
        {
            EventSystem es = EventSystem.current;
            s_Data = new PointerEventData(es) { button = PointerEventData.InputButton.Left };
            Vector2 pos = ScreenPoint(go);
            s_Data.position = pos;
            GameObject over = MoveTo(go, pos);
            s_Data.delta = Vector2.zero;
            s_Data.pressPosition = pos;
            s_Data.eligibleForClick = true;
            Input.s_KeysDown.Add(KeyCode.Mouse0);
            Input.s_KeysHeld.Add(KeyCode.Mouse0);
            if (UIEvents.HandlerOf<ISelectHandler>(over) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, s_Data);
            GameObject pressed = UIEvents.ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(s_Data));
            s_Data.pointerPress = pressed ?? UIEvents.HandlerOf<IPointerClickHandler>(over);
            s_Data.pointerDrag = UIEvents.HandlerOf<IDragHandler>(over);
        }

        // One frame of a drag: the pointer moves on to pos (over go); the first one begins the drag.
        static void DragStep(GameObject go, Vector2 pos)
        {
            MoveTo(go, pos);
            Input.s_Axes["Mouse X"] = s_Data.delta.x * 0.1f;
            Input.s_Axes["Mouse Y"] = s_Data.delta.y * 0.1f;
            if (s_Data.pointerDrag == null) return;
            if (!s_Data.dragging)
            {
                UIEvents.Execute<IBeginDragHandler>(s_Data.pointerDrag, h => h.OnBeginDrag(s_Data));
                s_Data.dragging = true;
            }
            if (s_Data.pointerPress != s_Data.pointerDrag)
            {
                if (s_Data.pointerPress != null) UIEvents.Execute<IPointerUpHandler>(s_Data.pointerPress, h => h.OnPointerUp(s_Data));
                s_Data.eligibleForClick = false;
                s_Data.pointerPress = null;
            }
            UIEvents.Execute<IDragHandler>(s_Data.pointerDrag, h => h.OnDrag(s_Data));
        }

        static void Release()
        {
            Input.s_KeysHeld.Remove(KeyCode.Mouse0);
            Input.s_KeysUp.Add(KeyCode.Mouse0);
            if (s_Data == null) return;
            GameObject over = Over(Target);
            GameObject clickHandler = UIEvents.HandlerOf<IPointerClickHandler>(over);
            if (s_Data.pointerPress != null) UIEvents.Execute<IPointerUpHandler>(s_Data.pointerPress, h => h.OnPointerUp(s_Data));
            if (s_Data.pointerPress != null && s_Data.pointerPress == clickHandler && s_Data.eligibleForClick)
            {
                s_Data.clickCount = 1;
                UIEvents.Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(s_Data));
            }
            else if (s_Data.pointerDrag != null && s_Data.dragging)
                UIEvents.ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(s_Data));
            s_Data.eligibleForClick = false;
            s_Data.pointerPress = null;
            if (s_Data.pointerDrag != null && s_Data.dragging) UIEvents.Execute<IEndDragHandler>(s_Data.pointerDrag, h => h.OnEndDrag(s_Data));
            s_Data.dragging = false;
            s_Data.pointerDrag = null;
        }

        public static void Click(GameObject go)
        {
            s_Steps.Enqueue(() => Press(go));
            s_Steps.Enqueue(Release);
        }

        /// <summary>Press on from, move in a few frames to to's screen point (over to for the second half), release there.</summary>
        public static void Drag(GameObject from, GameObject to)
        {
            Vector2 a = default, b = default;
            s_Steps.Enqueue(() =>
            {
                a = ScreenPoint(from);
                b = ScreenPoint(to);
                Press(from);
            });
            for (int i = 1; i <= DragFrames; i++)
            {
                float t = (float)i / DragFrames;
                s_Steps.Enqueue(() => DragStep(t < 0.5f ? from : to, Vector2.Lerp(a, b, t)));
            }
            s_Steps.Enqueue(Release);
        }

        /// <summary>Taps the input field at go (or in its children), enters the text, then ends the edit.</summary>
        public static void Type(GameObject go, string text)
        {
            InputField field = go.GetComponentInChildren<InputField>();
            if (field == null) throw new ArgumentException("type: no input field at " + Device.PathOf(go));
            Click(field.gameObject);
            s_Steps.Enqueue(() =>
            {
                if (field.isFocused) field.text = text;
                else Device.Output.WriteLine("device: type: " + Device.PathOf(field.gameObject) + " is not editable");
            });
            s_Steps.Enqueue(() => field.EndEdit());
        }

        public static void Key(KeyCode key)
        {
            s_Steps.Enqueue(() => { Input.s_KeysDown.Add(key); Input.s_KeysHeld.Add(key); });
            s_Steps.Enqueue(() => { Input.s_KeysHeld.Remove(key); Input.s_KeysUp.Add(key); });
        }
    }
}
