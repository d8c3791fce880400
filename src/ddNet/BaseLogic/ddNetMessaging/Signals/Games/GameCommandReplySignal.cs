/*
 * Reply telling whether a command on the given game succeeded.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Games
{
    public class GameCommandReplySignal : ReplySignal
    {
        public Guid GameId { get; set; }
        public bool Success { get; set; }
    }
}
