/*
 * Reply signal listing friends; the list starts empty rather than null.
 */
using System.Collections.Generic;
using ddNet.BaseLogic.Profile;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class FriendsReplySignal : ReplySignal
    {
        public List<FriendInfo> Friends { get; set; } = new List<FriendInfo>();
    }
}
