using ddNet.BaseLogic.Profile;
using ddNet.Logic.BVB.AI;
using ddNet.Logic.BVB.AI.Move;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.AI.Move.BVB_Moves;
using UnityEngine;

/// <summary>
/// Provides a random-move opponent. Both Init overloads create the same AI.
/// </summary>
public class RandomAI : MonoBehaviour, IAIObject<IBVBAI, ddNet.Logic.BVB.Model.Game>
{
    public IBVBAI AI { get; private set; }

    private bool initialized;

    public void Init(int playernumber, ddNet.Logic.BVB.Model.Game game, bool forceinit)
    {
        // A forced Init replaces the AI instance, while an unforced one keeps the first one.
        if (initialized && !forceinit)
            return;

        initialized = true;
        //we need the default for AI on a higher level since this i an AI-provider using those defaults
        AI = new ddNet.Logic.BVB.AI.RandomAI();
    }

    /// <summary>
    /// Does nothing once initialized, even after the other overload ran.
    /// </summary>
    public void Init(int playernumber)
    {
        if (initialized)
            return;

        initialized = true;
        AI = new ddNet.Logic.BVB.AI.RandomAI();
    }

    public void ResetInitialization()
    {
        this.initialized = false;
    }
}
