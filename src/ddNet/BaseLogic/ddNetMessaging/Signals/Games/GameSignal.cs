/*
 * Signal naming one game by its Guid and nothing else.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Games
{
    public class GameSignal : IddNetSignal
    {
        public Guid GameId { get; set; }
    }
}
