// Stand-in for the Unity engine: keyboard/button/axis/mouse input answered from a feed (Input.Press, Input.Hold, mousePosition) instead of a device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Tab = 9, Escape = 27, RightShift = 303, LeftShift = 304 }

    public static class Input
    {
        static readonly object s_Lock = new object();
        static readonly HashSet<string> s_Pending = new HashSet<string>(), s_Held = new HashSet<string>();
        static HashSet<string> s_Down = new HashSet<string>(), s_Fresh = new HashSet<string>();

        // which keys also count as a button or axis (Unity's default input manager, the keys the scripts and the start use)
        static readonly Dictionary<string, string[]> s_Buttons = new Dictionary<string, string[]>
        {
            { "submit", new[] { "joystickbutton0" } },
            { "cancel", new[] { "escape", "joystickbutton1" } },
            { "horizontal", new[] { "rightarrow" } }, { "-horizontal", new[] { "leftarrow" } },
            { "vertical", new[] { "uparrow" } }, { "-vertical", new[] { "downarrow" } },
        };

        /// <summary>Feed: makes the key, button or axis (name of a KeyCode, an arrow key, a button or axis name; "-Horizontal" for the negative
        /// direction) pressed for the next frame: GetKeyDown/GetKey/GetButtonDown are true and GetAxis is 1 (-1) then.</summary>
        public static void Press(string keyOrButton) { lock (s_Lock) s_Pending.Add(Canon(keyOrButton)); }

        /// <summary>Feed: holds the key or button (e.g. "Mouse0") down from the next frame until it is let go (down false): GetKeyDown is true on
        /// its first frame only, GetKey on each.</summary>
        public static void Hold(string keyOrButton, bool down) { lock (s_Lock) { if (down) s_Held.Add(Canon(keyOrButton)); else s_Held.Remove(Canon(keyOrButton)); } }

        public static Vector3 mousePosition { get; set; }
        /// <summary>No joystick is attached (controller builds are chosen by the start's setting).</summary>
        public static string[] GetJoystickNames() { return new string[0]; }

        public static bool GetKey(KeyCode key) { return IsDown(Canon(key.ToString())); }
        public static bool GetKeyDown(KeyCode key) { lock (s_Lock) return s_Fresh.Contains(Canon(key.ToString())); }
        public static bool GetButtonDown(string buttonName) { return Button(s_Fresh, Canon(buttonName)); }
        public static bool GetMouseButton(int button) { return IsDown("mouse" + button); }
        public static bool GetMouseButtonDown(int button) { lock (s_Lock) return s_Fresh.Contains("mouse" + button); }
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
            }
            return n;
        }

        internal static void NextFrame()
        {
            lock (s_Lock)
            {
                // a held key is fresh on its first frame
                s_Fresh = new HashSet<string>(s_Pending);
                foreach (var k in s_Held) if (!s_Down.Contains(k)) s_Fresh.Add(k);
                s_Down = new HashSet<string>(s_Pending); s_Down.UnionWith(s_Held); s_Pending.Clear();
            }
        }
        internal static void Reset() { lock (s_Lock) { s_Pending.Clear(); s_Held.Clear(); s_Down.Clear(); s_Fresh.Clear(); } mousePosition = Vector3.zero; }
    }
}
