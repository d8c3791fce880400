/*
 * A queue request: which game, by prefix, and how many games.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking
{
    public class MatchMakingQueueRequest
    {
        public string GamePrefix { get; set; }
        public int RequestedGamesCount { get; set; }
    }
}
