/*
 * Reply signal listing game replays; the list starts empty rather than null.
 */
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class ReplaysReplySignal : ReplySignal
    {
        public List<GameReplayData> Replays { get; set; } = new List<GameReplayData>();
    }
}
