/*
 * Thread summary without messages: its members, total message count and how many are read.
 */
using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    public class ChatThreadMarker
    {
        public string ChatThreadId { get; set; }
        public List<Guid> Users { get; set; } = new List<Guid>();
        public int MessageCount { get; set; }
        public int ReadCount { get; set; }
    }
}
