using System;
using ddNet.BaseLogic.ddNetMessaging.Signals;

namespace ddNet.Logic.BVB.Messages
{
    /// <summary>
    /// A move of the local player in an online game, queued until the turn ends.
    /// </summary>
    public class BVBGameSignal : IddNetSignal
    {
        public Guid GameId { get; set; }
    }
}
