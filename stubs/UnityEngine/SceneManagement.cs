// Stand-in for the Unity engine: scene loading. There are no scene files; the start sets SceneManager.Builder to build one by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name; } }
        public int buildIndex { get { return SceneManager.ScenesInBuild.IndexOf(m_Name); } }
        public bool IsValid() { return m_Name != null; }
    }

    public static class SceneManager
    {
        /// <summary>Set by the start: builds the scene of the given name (there are no scene files).</summary>
        public static Action<string> Builder;
        /// <summary>Scene names by build index, for LoadScene(int).</summary>
        public static readonly List<string> ScenesInBuild = new List<string>();
        static Scene s_Active;
        static readonly List<KeyValuePair<string, LoadSceneMode>> s_Pending = new List<KeyValuePair<string, LoadSceneMode>>();

        public static Scene GetActiveScene() { return s_Active; }
        /// <summary>Names the scene that the start has built by hand (no load happens).</summary>
        public static void SetActiveSceneName(string name) { s_Active = new Scene { m_Name = name }; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(sceneBuildIndex >= 0 && sceneBuildIndex < ScenesInBuild.Count ? ScenesInBuild[sceneBuildIndex] : sceneBuildIndex.ToString(), mode); }
        /// <summary>As in Unity the load happens at the end of the frame: Single destroys every object not marked DontDestroyOnLoad, then Builder builds the scene.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { s_Pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }

        internal static void EndOfFrame()
        {
            while (s_Pending.Count > 0)
            {
                var p = s_Pending[0]; s_Pending.RemoveAt(0);
                if (p.Value == LoadSceneMode.Single)
                {
                    foreach (var t in EngineLoop.Roots()) if (!t.gameObject.m_DontDestroyOnLoad) EngineLoop.DestroyNow(t.gameObject);
                    s_Active = new Scene { m_Name = p.Key };
                }
                if (Builder != null) Builder(p.Key); else Debug.LogWarning("SceneManager: no Builder set for scene '" + p.Key + "'");
            }
        }

        internal static void Reset() { s_Pending.Clear(); s_Active = default(Scene); }
    }
}
