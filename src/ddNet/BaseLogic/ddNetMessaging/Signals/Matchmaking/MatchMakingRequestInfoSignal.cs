/*
 * Reply signal carrying a queue request, created empty so it starts non-null.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking
{
    public class MatchMakingRequestInfoSignal : ReplySignal
    {
        public MatchMakingQueueRequest MatchMakingQueueRequest { get; set; } = new MatchMakingQueueRequest();
    }
}
