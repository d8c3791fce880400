using System;

namespace ddNet.Logic.Base.ddNetMessaging
{
    public class NotifyFriendRequestAnswer : ddNetMessageBase
    {
        public Guid SenderId { get; set; }
        public bool Accepted { get; set; }
    }
}
