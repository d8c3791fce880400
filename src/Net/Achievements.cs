using System;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using Assets._DDNetLibs.Net.SignalRHubs;
using Promises;

namespace Net
{
    /// <summary>
    /// Achievements of the signed-in account (server hub "achievements"), reached as Net.Achievements.
    /// </summary>
    public class Achievements
    {
        private const string Hub = "achievements";

        public static Promise<AchievementsReplySignal> MyAchievementsForGame(EmptySignal signal)
        {
            return ddNetSignalRHubRunner.Execute<AchievementsReplySignal, EmptySignal>(Hub, "MyAchievementsForGame", signal, Guid.NewGuid());
        }
    }
}
