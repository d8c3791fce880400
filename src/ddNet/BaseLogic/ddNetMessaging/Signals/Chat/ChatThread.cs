/*
 * A chat thread: its string id, member user ids and messages. Both lists start empty rather than
 * null.
 */
using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    public class ChatThread
    {
        public string ChatThreadId { get; set; }
        public List<Guid> Users { get; set; } = new List<Guid>();
        public List<ChatThreadMessage> ChatMessages { get; set; } = new List<ChatThreadMessage>();
    }
}
