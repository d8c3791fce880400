using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Admin
{
    /// <summary>
    /// The server's clock at the time of the answer.
    /// </summary>
    public class ServerTimeSignal : ReplySignal
    {
        public DateTime ServerTime { get; set; }
    }
}
