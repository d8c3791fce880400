/*
 * Reply signal carrying a single chat thread message, null until set.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    public class ChatThreadMessageSignal : ReplySignal
    {
        public ChatThreadMessage Message { get; set; }
    }
}
