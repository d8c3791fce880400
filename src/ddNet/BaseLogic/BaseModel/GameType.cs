/*
 * Lists the kinds of game. Values are implicit, counting from zero in declared order, so inserting
 * a member shifts every later one.
 */
namespace ddNet.BaseLogic.BaseModel
{
    public enum GameType
    {
        LocalGame,
        HotseatMultiplayer,
        BvBAutoSinglePlayer,
        AgainstAi,
        VsAi,
        KI_TUTORIAL,
        TUTORIAL,
        ServersideMultiplayer,
        RealtimeMultiplayer,
        SimpleCustom,
        Contest,
        Replay
    }
}
