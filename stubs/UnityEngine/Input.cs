// Stand-in for Unity: Input, read from what the host holds (keys, mouse, touches; on a handheld device the first touch is also the mouse); Down/Up last one frame; axes and buttons from a fixed settings table.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// One finger on the screen, as the host sets it.
    /// </summary>
    public struct Touch
    {
        /// <summary>
        /// This stub's Touch has only these four members. Unity's Touch also carries deltaPosition,
        /// deltaTime, pressure, radius and other members.
        /// </summary>
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public int tapCount { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        /// <summary>
        /// The input settings: each axis or button with its negative and positive keys.
        /// </summary>
        static readonly Dictionary<string, KeyCode[][]> s_Axes = new Dictionary<string, KeyCode[][]>
        {
            { "Horizontal", new[] { new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D } } },
            { "Vertical", new[] { new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W } } },
            { "OrbHorizontal", new[] { new[] { KeyCode.J }, new[] { KeyCode.L } } },
            { "OrbVertical", new[] { new[] { KeyCode.K }, new[] { KeyCode.I } } },
            { "Action", new[] { new KeyCode[0], new[] { KeyCode.Space } } },
            { "Jump", new[] { new KeyCode[0], new[] { KeyCode.Space } } },
            { "Switch", new[] { new KeyCode[0], new[] { KeyCode.Tab } } },
            { "ClimbDown", new[] { new KeyCode[0], new[] { KeyCode.C } } },
            { "Start", new[] { new KeyCode[0], new[] { KeyCode.Return } } },
            { "Fire1", new[] { new KeyCode[0], new[] { KeyCode.LeftControl } } }
        };

        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        internal static Vector3 s_MousePosition;
        internal static Touch[] s_Touches = new Touch[0];

        internal static void SetHeld(KeyCode key, bool held)
        {
            if (held)
            {
                s_Held.Add(key);
            }
            else
            {
                s_Held.Remove(key);
            }
        }

        internal static void ReleaseAll()
        {
            s_Held.Clear();
            s_Touches = new Touch[0];
        }

        /// <summary>
        /// Works out which keys went down or up since the last frame.
        /// </summary>
        internal static void BeginFrame()
        {
            // On a handheld device the engine reports the first touch as the mouse: its position,
            // and button 0 held from its start until it ends.
            if (SystemInfo.deviceType == DeviceType.Handheld)
            {
                if (s_Touches.Length > 0)
                {
                    s_MousePosition = s_Touches[0].position;
                }
                SetHeld(KeyCode.Mouse0, s_Touches.Length > 0 && s_Touches[0].phase != TouchPhase.Ended && s_Touches[0].phase != TouchPhase.Canceled);
            }
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode key in s_Held)
            {
                if (!s_Previous.Contains(key))
                {
                    s_Down.Add(key);
                }
            }
            foreach (KeyCode key in s_Previous)
            {
                if (!s_Held.Contains(key))
                {
                    s_Up.Add(key);
                }
            }
            s_Previous.Clear();
            s_Previous.UnionWith(s_Held);
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Previous.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_MousePosition = Vector3.zero;
            s_Touches = new Touch[0];
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
        }

        static KeyCode[][] Axis(string name, string kind)
        {
            KeyCode[][] keys;
            if (!s_Axes.TryGetValue(name, out keys))
            {
                throw new ArgumentException("Input " + kind + " " + name + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
            }
            return keys;
        }

        static bool Any(KeyCode[][] keys, HashSet<KeyCode> set)
        {
            return Array.Exists(keys[0], set.Contains) || Array.Exists(keys[1], set.Contains);
        }

        /// <summary>
        /// -1, 0 or 1 from the axis' negative and positive keys (no smoothing).
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            KeyCode[][] keys = Axis(axisName, "Axis");
            float value = 0f;
            if (Array.Exists(keys[0], s_Held.Contains))
            {
                value -= 1f;
            }
            if (Array.Exists(keys[1], s_Held.Contains))
            {
                value += 1f;
            }
            return value;
        }

        public static float GetAxis(string axisName)
        {
            // This returns the raw value, so it jumps straight between -1, 0 and 1 the frame a key
            // changes. Unity's GetAxis instead smooths keyboard axes with the sensitivity and
            // gravity from the input settings, so there the value ramps toward its target over
            // several frames.
            return GetAxisRaw(axisName);
        }

        public static bool GetButton(string buttonName)
        {
            return Any(Axis(buttonName, "Button"), s_Held);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Any(Axis(buttonName, "Button"), s_Down);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return Any(Axis(buttonName, "Button"), s_Up);
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }
    }
}
