/*
 * Reply carrying one game of any type, default until set.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Games
{
    public class GameReplySignal<T> : ReplySignal
    {
        public T Game { get; set; }
    }
}
