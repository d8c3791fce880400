using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// Ends a turn of an online game with every move signal queued during it.
    /// </summary>
    public class EndTurnSignal : IddNetSignal
    {
        public Guid GameId { get; set; }
        public List<IddNetSignal> Signals { get; set; } = new List<IddNetSignal>();
    }
}
