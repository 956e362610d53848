// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Input, set by the host and tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<int> s_MouseHeld = new HashSet<int>();
        static readonly HashSet<int> s_MouseDown = new HashSet<int>();
        static readonly HashSet<int> s_MouseUp = new HashSet<int>();
        static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Fixed at true, whereas Unity reports whether the device supports touch.
        /// </summary>
        public static bool touchSupported { get { return true; } }
        public static bool anyKey { get { return s_KeysHeld.Count > 0 || s_MouseHeld.Count > 0; } }
        public static bool anyKeyDown { get { return s_KeysDown.Count > 0 || s_MouseDown.Count > 0; } }
        public static Vector3 acceleration { get; set; }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetMouseButton(int button) { return s_MouseHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return s_MouseUp.Contains(button); }
        public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        /// <summary>
        /// An axis that was never set reads 0 here, whereas Unity throws for an axis name not set
        /// up in its input manager. Unity also smooths GetAxis in a way that GetAxisRaw skips,
        /// while here both return the set value.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }
        /// <summary>
        /// True on every frame the value is nonzero, not only on the frame of the press as in
        /// Unity, and GetButtonUp never reports a release.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return GetAxis(buttonName) != 0f; }
        public static bool GetButtonUp(string buttonName) { return false; }

        // The host's side: what the player's hardware would report for the coming frame.
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches.Clear();
            s_Touches.AddRange(touches);
        }

        public static void SetMouseButton(int button, bool down, Vector3 position)
        {
            mousePosition = position;
            if (down && s_MouseHeld.Add(button))
                s_MouseDown.Add(button);
            else if (!down && s_MouseHeld.Remove(button))
                s_MouseUp.Add(button);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_KeysHeld.Add(key))
                s_KeysDown.Add(key);
            else if (!down && s_KeysHeld.Remove(key))
                s_KeysUp.Add(key);
        }

        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        internal static void EndFrame()
        {
            s_MouseDown.Clear();
            s_MouseUp.Clear();
            s_KeysDown.Clear();
            s_KeysUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Touches.Clear();
            s_MouseHeld.Clear();
            s_KeysHeld.Clear();
            s_Axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
