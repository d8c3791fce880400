using System;

namespace ddNet.Logic.Base.ddNetMessaging
{
    public class NotifyRemovedFromFriendList : ddNetMessageBase
    {
        public Guid SenderId { get; set; }
    }
}
