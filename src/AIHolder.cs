/*
 * Closes the generic AI holder base over IBVBAI and the Game model.
 */
using UnityEngine;
using Assets.Scripts.AIBehaveRuntime;
using ddNet.Logic.BVB.AI;
using ddNet.Logic.BVB.Model;

public class AIHolder : AIHolderBase<IAIObject<IBVBAI,Game>,IBVBAI,Game>
{

}
