/*
 * Reply carrying a list of games of any type, starting empty.
 */
using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Games
{
    public class MyGamesReplySignal<T> : ReplySignal
    {
        public List<T> Games { get; set; } = new List<T>();
    }
}
