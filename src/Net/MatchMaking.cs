using System;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using Assets._DDNetLibs.Net.SignalRHubs;
using Promises;

namespace Net
{
    /// <summary>
    /// The matchmaking queue of the signed-in account (server hub "matchmaking"), reached as Net.MatchMaking.
    /// </summary>
    public class MatchMaking
    {
        private const string Hub = "matchmaking";

        public static Promise<MatchMakingRequestInfoSignal> MatchMakingRequestInfo(StringSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<MatchMakingRequestInfoSignal, StringSignal>(Hub, "MatchMakingRequestInfo", signal, Guid.NewGuid());
        }
    }
}
