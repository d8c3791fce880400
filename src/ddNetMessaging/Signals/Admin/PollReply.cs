using System.Collections.Generic;
using ddNet.BaseLogic.ddNetMessaging.Signals.Admin;

namespace ddNetMessaging.Signals.Admin
{
    /// <summary>
    /// The messages queued for the account since its last poll, with the server's clock.
    /// </summary>
    public class PollReply : ServerTimeSignal
    {
        public List<StreamMessageEnvelope> Messages { get; set; } = new List<StreamMessageEnvelope>();
    }
}
