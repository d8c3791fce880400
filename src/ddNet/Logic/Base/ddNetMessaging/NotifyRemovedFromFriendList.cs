/*
 * Message with no fields of its own, so its type alone reports the removal from a friend list.
 */
namespace ddNet.Logic.Base.ddNetMessaging
{
    public class NotifyRemovedFromFriendList : ddNetMessageBase
    {
    }
}
