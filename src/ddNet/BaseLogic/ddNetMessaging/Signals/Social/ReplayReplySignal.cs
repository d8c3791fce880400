/*
 * Reply signal carrying one game replay, null until set.
 */
using ddNet.BaseLogic.BaseModel;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class ReplayReplySignal : ReplySignal
    {
        public GameReplayData Replay { get; set; }
    }
}
