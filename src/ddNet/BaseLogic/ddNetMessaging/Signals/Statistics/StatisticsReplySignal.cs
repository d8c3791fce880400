/*
 * Reply signal carrying one game's statistics, typed as the interface.
 */
using ddNet.BaseLogic.BaseModel;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Statistics
{
    public class StatisticsReplySignal : ReplySignal
    {
        public IGameStatistics GameStatistics { get; set; }
    }
}
