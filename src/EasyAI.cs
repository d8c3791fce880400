/*
 * Supplies the AI for a player slot. After the first Init, later Init calls are ignored until
 * ResetInitialization runs or forceinit is true. The three-argument Init builds a TreeSearchAI
 * with the inspector's DifficultyLevel.
 */
using ddNet.BaseLogic.Profile;
using ddNet.Logic.BVB.AI;
using ddNet.Logic.BVB.AI.Move;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.AI.Move.BVB_Moves;
using UnityEngine;

public class EasyAI : MonoBehaviour, IAIObject<IBVBAI, ddNet.Logic.BVB.Model.Game>
{
    public IBVBAI AI { get; private set; }

    private bool initialized;

    public TreeSearchAI.DIFFICULTY_LEVEL DifficultyLevel;

    public void Init(int playernumber, ddNet.Logic.BVB.Model.Game game, bool forceinit)
    {
        if (initialized && !forceinit)
            return;

        initialized = true;
        //we need the default for AI on a higher level since this i a AI-provider using those defaults
        AI = new TreeSearchAI(fast: false, difficultyLevel: this.DifficultyLevel);
    }

    /// <summary>
    /// This overload builds a RandomAI and ignores DifficultyLevel. Neither overload uses
    /// playernumber or game.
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
