// Stand-in for the Unity engine's Input: the host sets buttons, keys, axes, typed text and touches;
// down and up hold for the one frame where a state changed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<string> s_Pending = new HashSet<string>();
        static HashSet<string> s_Held = new HashSet<string>();
        static HashSet<string> s_Previous = new HashSet<string>();
        static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static string s_PendingString = "";
        static int s_PendingTouches;

        public static string inputString { get; private set; } = "";
        public static int touchCount { get; private set; }

        public static void SetButton(string name, bool held)
        {
            if (held) s_Pending.Add(name); else s_Pending.Remove(name);
        }

        public static void SetKey(KeyCode key, bool held) { SetButton("key:" + key, held); }
        public static void SetAxis(string name, float value) { s_Axes[name] = Mathf.Clamp(value, -1, 1); }
        public static void SetInputString(string s) { s_PendingString = s; }
        public static void SetTouchCount(int n) { s_PendingTouches = n; }

        internal static void BeginFrame()
        {
            s_Previous = s_Held;
            s_Held = new HashSet<string>(s_Pending);
            inputString = s_PendingString;
            s_PendingString = "";
            touchCount = s_PendingTouches;
            s_PendingTouches = 0;
        }

        internal static void Clear()
        {
            s_Pending.Clear();
            s_Held.Clear();
            s_Previous.Clear();
            s_Axes.Clear();
            s_PendingString = inputString = "";
            s_PendingTouches = touchCount = 0;
        }

        /// <summary>
        /// Returns the value last set, clamped to -1..1, with no smoothing, unlike Unity's keyboard
        /// axes, which ease toward their target.
        /// </summary>
        public static float GetAxis(string name) { return s_Axes.TryGetValue(name, out float v) ? v : 0; }
        public static bool GetButton(string name) { return s_Held.Contains(name); }
        public static bool GetButtonDown(string name) { return s_Held.Contains(name) && !s_Previous.Contains(name); }
        public static bool GetButtonUp(string name) { return !s_Held.Contains(name) && s_Previous.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return GetButtonDown("key:" + key); }

        public static bool anyKeyDown
        {
            get
            {
                foreach (string name in s_Held)
                {
                    if (!s_Previous.Contains(name))
                    {
                        return true;
                    }
                }
                return inputString.Length > 0;
            }
        }
    }
}
