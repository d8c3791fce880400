/*
 * Reply signal listing account profiles, starting empty rather than null.
 */
using System.Collections.Generic;
using ddNet.BaseLogic.Profile;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class UsersReplySignal : ReplySignal
    {
        public List<ddNetAccountInfo> Users { get; set; } = new List<ddNetAccountInfo>();
    }
}
