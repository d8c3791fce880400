/*
 * Reply signal carrying one account profile, null until set.
 */
using ddNet.BaseLogic.Profile;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class ProfileReplySignal : ReplySignal
    {
        public ddNetAccountInfo Profile { get; set; }
    }
}
