/*
 * Signal joining the matchmaking queue and asking for this many games.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking
{
    public class JoinQueueSignal : IddNetSignal
    {
        public int GameRequestCount { get; set; }
    }
}
