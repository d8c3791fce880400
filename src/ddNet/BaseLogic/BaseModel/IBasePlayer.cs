/*
 * Marker interface binding a player type to itself and its statistics type.
 */
namespace ddNet.BaseLogic.BaseModel
{
    public interface IBasePlayer<P, S> : IBasePlayerBase where P : IBasePlayer<P, S> where S : IGameStatistics
    {
    }
}
