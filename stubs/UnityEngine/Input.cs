// Stand-in for UnityEngine.Input. There is no mouse, touch screen or keyboard here: the stand-in
// device (StandIn.Device) sets this state from its input lines, for the frames a press lasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the keys pressed, held and released this frame in three static sets, plus named axis
    /// values, and answers the key, mouse-button, button and axis queries from them. A mouse button
    /// is looked up as KeyCode.Mouse0 plus its number. EndFrame empties the pressed and released
    /// sets and the axes.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => false;
        public static bool anyKeyDown => s_KeysDown.Count > 0;
        public static bool anyKey => s_KeysHeld.Count > 0;
        // No touch screen: there is never a touch.
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) =>
            throw new ArgumentOutOfRangeException(nameof(index), "Index was out of range. Must be non-negative and less than the size of the collection.");

        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static bool GetKey(KeyCode key) => s_KeysHeld.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_KeysUp.Contains(key);

        public static bool GetMouseButtonDown(int button) => s_KeysDown.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => s_KeysHeld.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => s_KeysUp.Contains(KeyCode.Mouse0 + button);

        // "Fire1" is the left mouse button, as in the engine's default input settings.
        public static bool GetButtonDown(string name) => name == "Fire1" ? GetMouseButtonDown(0) : false;
        /// <summary>
        /// Unity looks any button name up in its input settings, but here every name other than
        /// "Fire1" gives false.
        /// </summary>
        public static bool GetButton(string name) => name == "Fire1" ? GetMouseButton(0) : false;
        public static bool GetButtonUp(string name) => name == "Fire1" ? GetMouseButtonUp(0) : false;

        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
        /// <summary>
        /// In Unity GetAxis is smoothed and GetAxisRaw is not, but here both give the same stored
        /// value, and a name that was not set this frame gives 0.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        /// <summary>Ends a frame: presses become held, releases are forgotten.</summary>
        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            s_Axes.Clear();
        }
    }
}
