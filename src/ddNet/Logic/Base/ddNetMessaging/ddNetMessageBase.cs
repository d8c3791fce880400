using System;

namespace ddNet.Logic.Base.ddNetMessaging
{
    /// <summary>
    /// Base of every message the server pushes (moves, notifications, stream messages).
    /// MessageType is the full type name, which persisted notifications are told apart by.
    /// </summary>
    public class ddNetMessageBase
    {
        public Guid MessageID { get; set; } = Guid.NewGuid();
        public string GamePrefix { get; set; }
        public DateTime TimeUTC { get; set; } = DateTime.UtcNow;

        public string MessageType
        {
            get { return GetType().ToString(); }
        }
    }
}
