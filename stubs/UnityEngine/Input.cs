// Plain stand-in for the Unity engine's Input: the keys, mouse and touches that the host sets for a
// frame (EngineHost.Key, Mouse, Touches); "down" and "up" last for the frame they happen in.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool anyKey { get { return held.Count > 0; } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

        /// <summary>Gamepad axes: no gamepad is attached to the host, so every axis rests at 0.</summary>
        public static float GetAxis(string axisName) { return 0f; }

        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        internal static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            else if (!pressed && held.Remove(key)) up.Add(key);
        }

        internal static void SetMouse(int button, bool pressed, Vector3 position)
        {
            mousePosition = position;
            SetKey(KeyCode.Mouse0 + button, pressed);
        }

        internal static void SetTouches(Touch[] t) { touchList = t ?? new Touch[0]; }

        /// <summary>
        /// Touches do not outlast the frame in this stub: the host must pass a held finger again
        /// every frame. Unity keeps reporting a held finger, as Moved or Stationary, until it
        /// lifts.
        /// </summary>
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            touchList = new Touch[0];
        }

        internal static void Clear()
        {
            held.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
