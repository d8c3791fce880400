/*
 * Reply signal carrying a whole chat thread, null until set.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    public class ChatThreadSignal : ReplySignal
    {
        public ChatThread ChatThread { get; set; }
    }
}
