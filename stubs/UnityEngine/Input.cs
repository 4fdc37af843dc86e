// Stand-in for the engine's input, GUI events and key codes. The host sets the state between frames
// (SetButton, SetAxis, SetKey, SetMouseButton, mousePosition, SetJoystickNames); the "Down" queries
// are true only in the first frame after the state went down.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The members here take sequential values from zero, unlike Unity, whose KeyCode values are
    /// fixed codes (Backspace is 8, Space is 32, A is 97), so casting a KeyCode to or from int
    /// gives different numbers in this stub.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Plus, Minus, Equals, Delete, End, Home, PageUp, PageDown,
        UpArrow, DownArrow, LeftArrow, RightArrow, KeypadPlus, KeypadMinus,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2,
    }

    public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Used }

    public class Event
    {
        /// <summary>
        /// A plain static field that nothing in this stub assigns, unlike Unity, which sets it to
        /// the event being handled while OnGUI runs.
        /// </summary>
        public static Event current;
        public EventType type;
        public KeyCode keyCode;
        public bool shift, control, alt;
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Buttons = new HashSet<string>(), s_ButtonsDown = new HashSet<string>(), s_ButtonsUp = new HashSet<string>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        static readonly HashSet<int> s_Mouse = new HashSet<int>(), s_MouseDown = new HashSet<int>();
        static readonly List<Event> s_Events = new List<Event>();
        static string[] s_Joysticks = new string[0];

        public static Vector3 mousePosition;

        // ---- host side ----
        public static void SetAxis(string name, float value) { s_Axes[name] = value; }
        public static void SetButton(string name, bool down) { Set(s_Buttons, s_ButtonsDown, s_ButtonsUp, name, down); }
        public static void SetKey(KeyCode key, bool down)
        {
            if (s_Keys.Contains(key) == down) return;
            Set(s_Keys, s_KeysDown, s_KeysUp, key, down);
            s_Events.Add(new Event
            {
                type = down ? EventType.KeyDown : EventType.KeyUp, keyCode = key,
                shift = s_Keys.Contains(KeyCode.LeftShift) || s_Keys.Contains(KeyCode.RightShift),
                control = s_Keys.Contains(KeyCode.LeftControl) || s_Keys.Contains(KeyCode.RightControl),
                alt = s_Keys.Contains(KeyCode.LeftAlt) || s_Keys.Contains(KeyCode.RightAlt),
            });
        }
        public static void SetMouseButton(int button, bool down)
        {
            if (down && !s_Mouse.Contains(button)) s_MouseDown.Add(button);
            if (down) s_Mouse.Add(button); else s_Mouse.Remove(button);
        }
        public static void SetJoystickNames(params string[] names) { s_Joysticks = names; }

        static void Set<T>(HashSet<T> held, HashSet<T> downs, HashSet<T> ups, T key, bool down)
        {
            if (down && !held.Contains(key)) downs.Add(key);
            if (!down && held.Contains(key)) ups.Add(key);
            if (down) held.Add(key); else held.Remove(key);
        }

        internal static List<Event> TakeEvents() { var e = new List<Event>(s_Events); s_Events.Clear(); return e; }
        internal static void EndFrame() { s_ButtonsDown.Clear(); s_ButtonsUp.Clear(); s_KeysDown.Clear(); s_KeysUp.Clear(); s_MouseDown.Clear(); }
        internal static void Reset()
        {
            s_Axes.Clear(); s_Buttons.Clear(); s_Keys.Clear(); s_Mouse.Clear(); s_Events.Clear();
            EndFrame(); s_Joysticks = new string[0]; mousePosition = Vector3.zero;
        }

        // ---- game side ----
        public static float GetAxis(string name) { return s_Axes.TryGetValue(name, out float v) ? v : 0f; }
        /// <summary>
        /// A name the host never set gives false here (and 0 from GetAxis), unlike Unity, which
        /// throws an ArgumentException for a button or axis not defined in its input settings.
        /// </summary>
        public static bool GetButton(string name) { return s_Buttons.Contains(name); }
        public static bool GetButtonDown(string name) { return s_ButtonsDown.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown.Contains(button); }
        public static string[] GetJoystickNames() { return s_Joysticks; }
    }
}
