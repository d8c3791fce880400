// Stand-in for the game's server: an account with its friends, feed, statistics and settings.
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.Profile;
using ddNetMessaging.Signals;

namespace GameServer
{
    public class ServerAccount
    {
        public Guid Id = Guid.NewGuid();
        public string UserKey = Guid.NewGuid().ToString();
        public string Email;
        public string Password;
        public string DisplayName;
        public string ProfilePicUrl;
        public DateTime LastOnline = DateTime.UtcNow;
        public bool PrivacySigned;
        public string ResetToken;
        public string MergeKey;
        public readonly List<string> Games = new List<string>();
        public readonly Dictionary<Guid, ServerFriendship> Friends = new Dictionary<Guid, ServerFriendship>();
        public readonly Dictionary<string, int> ReadCounts = new Dictionary<string, int>();
        public readonly List<StreamMessageEnvelope> Outbox = new List<StreamMessageEnvelope>();
        public readonly HashSet<Guid> Archived = new HashSet<Guid>();
        public readonly List<Guid> Replays = new List<Guid>();
        public readonly Dictionary<string, int> QueueRequests = new Dictionary<string, int>();
        public readonly Dictionary<string, ServerStatistics> Statistics = new Dictionary<string, ServerStatistics>();
        public readonly Dictionary<string, Dictionary<string, DateTime>> Achievements = new Dictionary<string, Dictionary<string, DateTime>>();

        public ServerStatistics StatisticsFor(string prefix)
        {
            ServerStatistics stats;
            if (!Statistics.TryGetValue(prefix, out stats)) Statistics[prefix] = stats = new ServerStatistics();
            return stats;
        }

        public GamesInfo GamesInfo()
        {
            return new GamesInfo { Games = new List<string>(Games), LastOnlineGlobalUTC = LastOnline };
        }

        public ddNetAccountInfo Info()
        {
            return new ddNetAccountInfo { ddNetId = Id, DisplayName = DisplayName, ProfilePicUrl = ProfilePicUrl, GamesInfo = GamesInfo() };
        }
    }
}
