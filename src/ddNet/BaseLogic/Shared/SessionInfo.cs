using System;
using ddNet.BaseLogic.ddNetMessaging.Signals;

namespace ddNet.BaseLogic.Shared
{
    /// <summary>
    /// The answer to a login: the session that later calls carry and the account signed in.
    /// </summary>
    public class SessionInfo : ReplySignal
    {
        public string Token { get; set; }
        public Guid AccountId { get; set; }
        public string UserKey { get; set; }
        public string DisplayName { get; set; }
    }
}
