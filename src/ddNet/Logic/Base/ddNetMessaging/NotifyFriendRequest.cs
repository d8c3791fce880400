/*
 * Message telling a user that another user, given by id and name, sent a friend request.
 */
using System;

namespace ddNet.Logic.Base.ddNetMessaging
{
    public class NotifyFriendRequest : ddNetMessageBase
    {
        public Guid SenderId { get; set; }
        public string SenderName { get; set; }
    }
}
