// Stand-in for the Unity engine: scene loading. There are no scene files: a load tears the running scene down and builds nothing.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<int> s_Pending = new List<int>();

        /// <summary>As in Unity the load happens at the end of the frame: every object not marked DontDestroyOnLoad is destroyed (there is no scene file to build).</summary>
        public static void LoadScene(int sceneBuildIndex) { s_Pending.Add(sceneBuildIndex); }

        internal static void EndOfFrame()
        {
            while (s_Pending.Count > 0)
            {
                var index = s_Pending[0]; s_Pending.RemoveAt(0);
                foreach (var t in EngineLoop.Roots()) if (!t.gameObject.m_DontDestroyOnLoad) EngineLoop.DestroyNow(t.gameObject);
                Debug.LogWarning("SceneManager: no scene file to build scene " + index + " from");
            }
        }

        internal static void Reset() { s_Pending.Clear(); }
    }
}
