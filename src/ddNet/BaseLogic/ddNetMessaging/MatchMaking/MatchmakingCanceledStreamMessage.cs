/*
 * Carries no data, so its type alone tells receivers that matchmaking was canceled.
 */
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.BaseLogic.ddNetMessaging.MatchMaking
{
    public class MatchmakingCanceledStreamMessage : ddNetMessageBase
    {
    }
}
