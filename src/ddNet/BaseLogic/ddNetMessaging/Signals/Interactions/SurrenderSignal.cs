/*
 * Signal naming a game and the player in it who surrenders.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Interactions
{
    public class SurrenderSignal : IddNetSignal
    {
        public Guid GameId { get; set; }
        public Guid PlayerId { get; set; }
    }
}
