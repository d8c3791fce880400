using System;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    /// <summary>
    /// One line of a chat thread; a persisted notification (friend request, game invite) rides in Notification.
    /// </summary>
    public class ChatThreadMessage
    {
        public string ChatThreadId { get; set; }
        public Guid Sender { get; set; }
        public string Message { get; set; }
        public DateTime TimeUTC { get; set; }
        public ddNetMessageBase Notification { get; set; }
    }
}
