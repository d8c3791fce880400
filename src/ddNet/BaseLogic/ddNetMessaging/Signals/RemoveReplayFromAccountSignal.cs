/*
 * Signal removing one replay, by id, from the account under a game prefix.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    public class RemoveReplayFromAccountSignal : IddNetSignal
    {
        public string GamePrefix { get; set; }
        public Guid ReplayId { get; set; }

        /// <summary>
        /// Leaves the prefix null and the id at its default, to be filled in afterwards.
        /// </summary>
        public RemoveReplayFromAccountSignal() { }

        public RemoveReplayFromAccountSignal(string gamePrefix, Guid replayId)
        {
            GamePrefix = gamePrefix;
            ReplayId = replayId;
        }
    }
}
