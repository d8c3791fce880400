/*
 * Groups a thread's marker, the friend's info and the thread itself; each starts null.
 */
using ddNet.BaseLogic.Profile;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    public class ChatThreadWithFriendInfo
    {
        public ChatThreadMarker Marker { get; set; }
        public FriendInfo FriendInfo { get; set; }
        public ChatThread ChatThread { get; set; }
    }
}
