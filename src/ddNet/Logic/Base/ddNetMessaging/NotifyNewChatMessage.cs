/*
 * Message naming a chat thread by its string id and carrying the new message posted to it.
 */
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;

namespace ddNet.Logic.Base.ddNetMessaging
{
    public class NotifyNewChatMessage : ddNetMessageBase
    {
        public string ChatThreadId { get; set; }
        public ChatThreadMessage Msg { get; set; }
    }
}
