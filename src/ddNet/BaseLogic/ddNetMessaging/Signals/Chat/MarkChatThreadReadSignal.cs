/*
 * Signal setting how many messages of a thread count as read.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    public class MarkChatThreadReadSignal : IddNetSignal
    {
        public string ChatThreadId { get; set; }
        public int ReadCount { get; set; }

        /// <summary>
        /// The empty constructor gives a null id and a read count of zero; the other constructor
        /// sets both.
        /// </summary>
        public MarkChatThreadReadSignal() { }

        public MarkChatThreadReadSignal(string chatThreadId, int readCount)
        {
            ChatThreadId = chatThreadId;
            ReadCount = readCount;
        }
    }
}
