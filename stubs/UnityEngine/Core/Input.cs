// Stand-in for Unity's Input: keys, mouse and the default axes and buttons, as the host sets them between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>Host side: a key goes down or up; the frame after, GetKeyDown sees it once.</summary>
        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && !s_Pressed.Contains(key))
            {
                s_Pressed.Add(key);
                s_PendingDown.Add(key);
            }
            else if (!down && s_Pressed.Contains(key))
            {
                s_Pressed.Remove(key);
                s_PendingUp.Add(key);
            }
        }

        /// <summary>Start of a frame: the edges seen since the last frame become this frame's.</summary>
        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_Down.UnionWith(s_PendingDown);
            s_Up.UnionWith(s_PendingUp);
            s_Held.UnionWith(s_PendingDown);
            s_PendingDown.Clear();
            s_PendingUp.Clear();
            s_Held.IntersectWith(s_Pressed);
            s_Held.UnionWith(s_Down);
        }

        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_PendingDown.Clear(); s_PendingUp.Clear(); s_Pressed.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }


        // Unity's default input settings for the axes and buttons the code names.
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    // Values jump straight to -1, 0 or 1 here, as with Unity's GetAxisRaw, while
                    // Unity's GetAxis eases the default keyboard axes toward the target over
                    // several frames and also reads joystick axes.
                    return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical":
                    return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
                default:
                    return GetButton(axisName) ? 1f : 0f;
            }
        }

        static float Axis(KeyCode a, KeyCode b)
        {
            return GetKey(a) || GetKey(b) ? 1f : 0f;
        }

        static KeyCode[] ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                // Unity's default settings also map each of these buttons to a joystick button,
                // but only keyboard keys and mouse buttons are read here.
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
                case "Cancel": return new[] { KeyCode.Escape };
                default:
                    throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            }
        }

        public static bool GetButton(string buttonName) { return Array.Exists(ButtonKeys(buttonName), GetKey); }
    }
}
