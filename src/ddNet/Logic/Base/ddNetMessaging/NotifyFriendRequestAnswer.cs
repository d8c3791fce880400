/*
 * Message with no fields of its own, so only its type and base data carry meaning.
 */
namespace ddNet.Logic.Base.ddNetMessaging
{
    public class NotifyFriendRequestAnswer : ddNetMessageBase
    {
    }
}
