/*
 * Reply signal carrying ranking info, created up front as an empty object.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Statistics
{
    public class RankingReplySignal : ReplySignal
    {
        public RankingInfo RankingInfo { get; set; } = new RankingInfo();
    }
}
