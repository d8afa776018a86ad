// The stand-in device's pointer and keys. A gesture (click, drag, typing) is a few steps, one per
// frame, run at the start of the frame so that the scripts' Update sees the press as in the
// engine. The pointer's target is the object the input line names: there is no renderer, so the
// engine's hit tests (Physics.Raycast, EventSystem) answer with that object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    public static class Pointer
    {
        static readonly Queue<Action> s_Steps = new Queue<Action>();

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
            Target = null;
        }

        static void Press(GameObject go)
        {
            Target = go;
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Input.s_KeysDown.Add(KeyCode.Mouse0);
            Input.s_KeysHeld.Add(KeyCode.Mouse0);
        }

        static void Release()
        {
            Input.s_KeysHeld.Remove(KeyCode.Mouse0);
            Input.s_KeysUp.Add(KeyCode.Mouse0);
        }

        public static void Click(GameObject go)
        {
            s_Steps.Enqueue(() => Press(go));
            s_Steps.Enqueue(Release);
        }

        public static void Drag(GameObject from, GameObject to)
        {
            s_Steps.Enqueue(() => Press(from));
            s_Steps.Enqueue(() => { Target = to; Input.s_Axes["Mouse X"] = 1f; });
            s_Steps.Enqueue(Release);
        }

        public static void Type(GameObject go, string text)
        {
            s_Steps.Enqueue(() => Target = go);
        }

        public static void Key(KeyCode key)
        {
            s_Steps.Enqueue(() => { Input.s_KeysDown.Add(key); Input.s_KeysHeld.Add(key); });
            s_Steps.Enqueue(() => { Input.s_KeysHeld.Remove(key); Input.s_KeysUp.Add(key); });
        }
    }
}
