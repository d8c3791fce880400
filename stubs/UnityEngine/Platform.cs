// Stand-in for the Unity engine: Debug, Application, PlayerPrefs, Screen, Cursor, Resources and GUI on a plain desktop process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Debug
    {
        static void Write(string prefix, object message) { Console.Out.WriteLine("[Debug] " + prefix + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    public static class Application
    {
        /// <summary>Set by Quit(); the start checks it and ends.</summary>
        public static bool QuitRequested;
        public static void Quit() { QuitRequested = true; }

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                // The data folder comes from the GAME_DATA_DIR environment variable, or else a
                // game-data folder under the temp path, and it is created on every read; Unity
                // derives it from the company and product names instead.
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static RuntimePlatform platform
        {
            get { return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }
        /// <summary>
        /// Reachability here is a settable value that starts as LAN, while Unity's is read-only and
        /// reported by the device.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// This only logs the address, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
        static Store s_Store; static string s_File;
        static readonly object s_Lock = new object();

        static Store Data
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (s_Store == null || s_File != file)
                {
                    s_File = file;
                    s_Store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
                }
                return s_Store;
            }
        }
        /// <summary>
        /// Every change rewrites the whole JSON file at once, so Save only writes it again, while
        /// Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Change(Action<Store> a) { lock (s_Lock) { var d = Data; a(d); File.WriteAllText(s_File, JsonConvert.SerializeObject(d, Formatting.Indented)); } }
        static void Remove(Store d, string key) { d.ints.Remove(key); d.strings.Remove(key); }

        public static void SetInt(string key, int value) { Change(d => { Remove(d, key); d.ints[key] = value; }); }
        public static void SetString(string key, string value) { Change(d => { Remove(d, key); d.strings[key] = value ?? ""; }); }
        public static int GetInt(string key, int defaultValue) { lock (s_Lock) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; } }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { lock (s_Lock) { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; } }
        public static void Save() { Change(d => { }); }
    }

    public static class Screen
    {
        /// <summary>
        /// Both sizes are fixed, settable values in this stub, while Unity's Screen.width and
        /// height are read-only and report the real window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Resources
    {
        // there are no packed assets: every load finds nothing, as Unity does for a missing path
        public static T Load<T>(string path) where T : Object { return null; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class GUI
    {
        // immediate-mode GUI draws nothing here; the loop calls OnGUI once a frame, and a button counts as
        // pressed in the frame that Input reports its label pressed (the start's "key LABEL")
        public static bool Button(Rect position, string text) { return Input.GetButtonDown(text); }
    }
}
