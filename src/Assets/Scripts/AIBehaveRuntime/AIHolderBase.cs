using System.Collections.Generic;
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

        /// <summary>
        /// The seat's AI; a seat that no game start has set up (a tutorial's) gets its selected AI
        /// here, initialized without a game.
        /// </summary>
        public TAIObject SelectedAI(int playernumber)
        {
            TAIObject ai;
            if (!instances.TryGetValue(playernumber, out ai))
                (ai = GetOrCreate(playernumber)).Init(playernumber);
            return ai;
        }

        public void InitAI(int playernumber, TGame game, bool forceinit)
        {
            GetOrCreate(playernumber).Init(playernumber, game, forceinit);
        }

        public void InitAIs(TGame game)
        {
            for (var i = 0; i < SelectedAIIndex.Length; i++)
                InitAI(i, game, true);
        }

        public void ClearAIInstances()
        {
            foreach (var ai in instances.Values)
                Destroy(((Component)(object)ai).gameObject);
            instances.Clear();
        }

        private TAIObject GetOrCreate(int playernumber)
        {
            TAIObject ai;
            if (instances.TryGetValue(playernumber, out ai))
                return ai;
            var index = SelectedAIIndex[playernumber];
            var go = Instantiate(AIPrefabs[index], transform);
            go.name = AIPrefabs[index].name + "_" + playernumber;
            ai = go.GetComponent<TAIObject>();
            instances[playernumber] = ai;
            return ai;
        }
    }
}
