using System.Collections.Generic;
using _DDNetLibs;
using UnityEngine;

namespace Assets.Scripts.AIBehaveRuntime
{
    /// <summary>
    /// Keeps one AI instance per seat. The seat's entry in SelectedAIIndex picks the prefab in
    /// AIPrefabs; the prefab carries the IAIObject component that builds the AI.
    /// </summary>
    public class AIHolderBase<TAIObject, TAI, TGame> : zfMonoBehaviourSingleton<AIHolderBase<TAIObject, TAI, TGame>>
        where TAIObject : class, IAIObject<TAI, TGame>
    {
        public const int MaxPlayers = 4;

        public GameObject[] AIPrefabs = new GameObject[0];

        /// <summary>
        /// Per seat (index in the game's sorted players): the AIPrefabs index.
        /// </summary>
        public int[] SelectedAIIndex = new int[MaxPlayers];

        /// <summary>
        /// When set, the AI also plays the local seats.
        /// </summary>
        public bool AlwaysAI;

        private readonly Dictionary<int, TAIObject> instances = new Dictionary<int, TAIObject>();
        private readonly Dictionary<int, int> instancePrefabs = new Dictionary<int, int>();

        /// <summary>
        /// The seat's AI; a seat that no game start has set up (a tutorial's) gets its selected AI
        /// here, initialized without a game.
        /// </summary>
        public TAIObject SelectedAI(int playernumber)
        {
            TAIObject ai;
            if (!instances.TryGetValue(playernumber, out ai) && (ai = GetOrCreate(playernumber)) != null)
                ai.Init(playernumber);
            return ai;
        }

        public void InitAI(int playernumber, TGame game, bool forceinit)
        {
            var ai = GetOrCreate(playernumber);
            if (ai != null)
                ai.Init(playernumber, game, forceinit);
        }

        public void InitAIs(TGame game)
        {
            for (var i = 0; i < SelectedAIIndex.Length; i++)
                InitAI(i, game, true);
        }

        public void ClearAIInstances()
        {
            foreach (var ai in instances.Values)
            {
                ai.ResetInitialization();
                var component = ai as Component;
                if (component != null)
                    Destroy(component.gameObject);
            }
            instances.Clear();
            instancePrefabs.Clear();
        }

        private TAIObject GetOrCreate(int playernumber)
        {
            TAIObject ai;
            var index = playernumber >= 0 && playernumber < SelectedAIIndex.Length ? SelectedAIIndex[playernumber] : 0;
            if (instances.TryGetValue(playernumber, out ai))
            {
                if (instancePrefabs[playernumber] == index)
                    return ai;
                var old = ai as Component;
                if (old != null)
                    Destroy(old.gameObject);
                instances.Remove(playernumber);
            }
            if (AIPrefabs == null || index < 0 || index >= AIPrefabs.Length || AIPrefabs[index] == null)
            {
                Db.LogError("AIHolder: no AI prefab " + index + " for seat " + playernumber);
                return null;
            }
            var go = Instantiate(AIPrefabs[index], transform);
            go.name = AIPrefabs[index].name + "_" + playernumber;
            foreach (var component in go.GetComponents<Component>())
            {
                ai = component as TAIObject;
                if (ai != null)
                    break;
            }
            if (ai == null)
            {
                Db.LogError("AIHolder: prefab " + AIPrefabs[index].name + " has no AI component");
                return null;
            }
            ai.ResetInitialization();
            instances[playernumber] = ai;
            instancePrefabs[playernumber] = index;
            return ai;
        }
    }
}
