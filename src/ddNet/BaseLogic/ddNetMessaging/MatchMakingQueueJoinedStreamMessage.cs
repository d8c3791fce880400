/*
 * Queue-joined stream message that carries the server time as a DateTime.
 */
using System;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.BaseLogic.ddNetMessaging
{
    public class MatchMakingQueueJoinedStreamMessage : ddNetMessageBase
    {
        public DateTime ServerTime { get; set; }
    }
}
