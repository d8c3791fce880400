/*
 * Signal pairing a Guid with a game prefix string. One constructor sets both, and the empty one
 * leaves the defaults.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    public class GuidAndPrefixSignal : IddNetSignal
    {
        public Guid Guid { get; set; }
        public string GamePrefix { get; set; }

        public GuidAndPrefixSignal() { }

        public GuidAndPrefixSignal(Guid guid, string gamePrefix)
        {
            Guid = guid;
            GamePrefix = gamePrefix;
        }
    }
}
