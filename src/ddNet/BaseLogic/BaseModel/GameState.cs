/*
 * Lists game states; members take implicit values from zero in declared order.
 */
namespace ddNet.BaseLogic.BaseModel
{
    public enum GameState
    {
        InMenu,
        InGame,
        GameEnded,
        Calculation,
        Skip
    }
}
