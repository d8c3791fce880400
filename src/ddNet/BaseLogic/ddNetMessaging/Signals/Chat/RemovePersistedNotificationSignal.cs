using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    /// <summary>
    /// Removes a persisted notification (a chat line carrying it) from the notification threads; with
    /// a creator it also goes from the thread shared with that creator.
    /// </summary>
    public class RemovePersistedNotificationSignal : IddNetSignal
    {
        public Guid MessageID { get; set; }
        public Guid CreatorID { get; set; }

        public RemovePersistedNotificationSignal() { }

        public RemovePersistedNotificationSignal(Guid messageID) : this(messageID, Guid.Empty) { }

        public RemovePersistedNotificationSignal(Guid messageID, Guid creatorID)
        {
            MessageID = messageID;
            CreatorID = creatorID;
        }
    }
}
