/*
 * Signal carrying one friend's info, passed to the constructor or set later; it is null by
 * default.
 */
using ddNet.BaseLogic.Profile;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class FriendInfoSignal : IddNetSignal
    {
        public FriendInfo FriendInfo { get; set; }

        public FriendInfoSignal() { }

        public FriendInfoSignal(FriendInfo friendInfo)
        {
            FriendInfo = friendInfo;
        }
    }
}
