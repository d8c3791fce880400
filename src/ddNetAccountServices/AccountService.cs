using System;
using ddNet.BaseLogic.Messaging.ddNetMessaging.Signals;
using ddNet.BaseLogic.Shared;
using Assets._DDNetLibs.Net.SignalRHubs;
using Promises;

namespace ddNetAccountServices
{
    /// <summary>
    /// Sign-in of the device's account (server hub "account").
    /// </summary>
    public static class AccountService
    {
        public static Promise<SessionInfo> Login(LoginSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<SessionInfo, LoginSignal>("account", "Login", signal, Guid.NewGuid());
        }
    }
}
