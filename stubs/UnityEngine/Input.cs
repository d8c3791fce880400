// Stand-in for the Unity engine: keyboard/button/axis/mouse input answered from a feed (Input.Press, Input.Hold, mousePosition) instead of a device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36,
        Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316,
        SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7,
        JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15
    }

    public static class Input
    {
        static readonly object s_Lock = new object();
        static readonly HashSet<string> s_Pending = new HashSet<string>(), s_Held = new HashSet<string>();
        static HashSet<string> s_Down = new HashSet<string>(), s_Fresh = new HashSet<string>(), s_Up = new HashSet<string>();

        // which keys also count as a button or axis (Unity's default input manager)
        static readonly Dictionary<string, string[]> s_Buttons = new Dictionary<string, string[]>
        {
            { "submit", new[] { "return", "keypadenter", "space", "joystickbutton0" } },
            { "cancel", new[] { "escape", "joystickbutton1" } },
            { "fire1", new[] { "leftcontrol", "mouse0", "joystickbutton0" } },
            { "fire2", new[] { "leftalt", "mouse1", "joystickbutton1" } },
            { "fire3", new[] { "leftshift", "mouse2", "joystickbutton2" } },
            { "jump", new[] { "space", "joystickbutton3" } },
            { "horizontal", new[] { "rightarrow", "d" } }, { "-horizontal", new[] { "leftarrow", "a" } },
            { "vertical", new[] { "uparrow", "w" } }, { "-vertical", new[] { "downarrow", "s" } },
        };

        /// <summary>Feed: makes the key, button or axis (name of a KeyCode, a Unity key name, a button or axis name; "-Horizontal" for the negative
        /// direction) pressed for the next frame: GetKeyDown/GetKey/GetButtonDown/GetButton are true and GetAxis is 1 (-1) then, GetKeyUp the frame after.</summary>
        public static void Press(string keyOrButton) { lock (s_Lock) s_Pending.Add(Canon(keyOrButton)); }

        /// <summary>Feed: holds the key or button (e.g. "Mouse0") down from the next frame until it is let go (down false): GetKeyDown is true on
        /// its first frame only, GetKey on each, GetKeyUp on the frame after it is let go.</summary>
        public static void Hold(string keyOrButton, bool down) { lock (s_Lock) { if (down) s_Held.Add(Canon(keyOrButton)); else s_Held.Remove(Canon(keyOrButton)); } }

        public static Vector3 mousePosition { get; set; }
        public static string[] JoystickNames = new string[0];
        public static int touchCount { get { return 0; } }
        public static string[] GetJoystickNames() { return (string[])JoystickNames.Clone(); }

        public static bool anyKey { get { lock (s_Lock) return s_Down.Count > 0; } }
        public static bool anyKeyDown { get { lock (s_Lock) return s_Fresh.Count > 0; } }
        public static bool GetKey(KeyCode key) { return IsDown(Canon(key.ToString())); }
        public static bool GetKey(string name) { return IsDown(Canon(name)); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
        public static bool GetKeyDown(string name) { lock (s_Lock) return s_Fresh.Contains(Canon(name)); }
        public static bool GetKeyUp(KeyCode key) { lock (s_Lock) return s_Up.Contains(Canon(key.ToString())); }
        public static bool GetKeyUp(string name) { lock (s_Lock) return s_Up.Contains(Canon(name)); }
        public static bool GetButton(string buttonName) { return Button(s_Down, Canon(buttonName)); }
        public static bool GetButtonDown(string buttonName) { return Button(s_Fresh, Canon(buttonName)); }
        public static bool GetMouseButton(int button) { return IsDown("mouse" + button); }
        public static bool GetMouseButtonDown(int button) { lock (s_Lock) return s_Fresh.Contains("mouse" + button); }
        public static bool GetMouseButtonUp(int button) { lock (s_Lock) return s_Up.Contains("mouse" + button); }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static float GetAxis(string axisName)
        {
            var n = Canon(axisName);
            if (Button(s_Down, n)) return 1f;
            if (Button(s_Down, "-" + n)) return -1f;
            return 0f;
        }

        static bool IsDown(string k) { lock (s_Lock) return s_Down.Contains(k); }
        static bool Button(HashSet<string> set, string n)
        {
            lock (s_Lock)
            {
                if (set.Contains(n)) return true;
                string[] keys;
                if (s_Buttons.TryGetValue(n, out keys)) foreach (var k in keys) if (set.Contains(k)) return true;
                return false;
            }
        }

        static string Canon(string name)
        {
            var n = (name ?? "").Replace(" ", "").ToLowerInvariant();
            switch (n)
            {
                case "up": return "uparrow";
                case "down": return "downarrow";
                case "left": return "leftarrow";
                case "right": return "rightarrow";
                case "enter": return "return";
                case "esc": return "escape";
                case "leftctrl": return "leftcontrol";
                case "rightctrl": return "rightcontrol";
                case "leftcmd": return "leftcommand";
                case "rightcmd": return "rightcommand";
            }
            if (n.Length == 1 && char.IsDigit(n[0])) return "alpha" + n;
            if (n.StartsWith("[") && n.EndsWith("]") && n.Length == 3 && char.IsDigit(n[1])) return "keypad" + n[1];
            return n;
        }

        internal static void NextFrame()
        {
            lock (s_Lock)
            {
                // a held key is fresh on its first frame and up on the frame after it is let go
                s_Fresh = new HashSet<string>(s_Pending);
                foreach (var k in s_Held) if (!s_Down.Contains(k)) s_Fresh.Add(k);
                s_Up = new HashSet<string>(s_Down); s_Up.ExceptWith(s_Held);
                s_Down = new HashSet<string>(s_Pending); s_Down.UnionWith(s_Held); s_Pending.Clear();
            }
        }
        internal static void Reset() { lock (s_Lock) { s_Pending.Clear(); s_Held.Clear(); s_Down.Clear(); s_Fresh.Clear(); s_Up.Clear(); } mousePosition = Vector3.zero; }
    }
}
