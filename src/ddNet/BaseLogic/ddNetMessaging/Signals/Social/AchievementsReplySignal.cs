/*
 * Reply signal carrying achievement info, created up front so it starts non-null.
 */
using ddNet.BaseLogic.Profile;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class AchievementsReplySignal : ReplySignal
    {
        public AchievementInfo AchievementInfo { get; set; } = new AchievementInfo();
    }
}
