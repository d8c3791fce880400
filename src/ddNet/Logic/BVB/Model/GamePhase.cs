/*
 * Names the stages of a game, with Setup as 0 and so the default.
 */
namespace ddNet.Logic.BVB.Model
{
    public enum GamePhase
    {
        Setup,
        ChooseMap,
        Running,
        EndScoring,
        Ended
    }
}
