// Stand-in for the game's server: the in-memory accounts, sessions, chat threads, games, queue and replays.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Network.Social;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.Messaging;
using ddNet.BaseLogic.Profile;
using ddNet.BaseLogic.Signals;
using ddNet.Logic.Base.ddNetMessaging;
using ddNetMessaging.Signals;

namespace GameServer
{
    public class ServerState
    {
        public readonly Dictionary<Guid, ServerAccount> Accounts = new Dictionary<Guid, ServerAccount>();
        public readonly Dictionary<string, Guid> Sessions = new Dictionary<string, Guid>();
        public readonly Dictionary<string, ChatThread> Threads = new Dictionary<string, ChatThread>();
        public readonly Dictionary<Guid, ServerGame> Games = new Dictionary<Guid, ServerGame>();
        public readonly Dictionary<Guid, GameReplayData> Replays = new Dictionary<Guid, GameReplayData>();
        /// <summary>Queued accounts in the order they asked, per game prefix.</summary>
        public readonly Dictionary<string, List<Guid>> Queue = new Dictionary<string, List<Guid>>();
        public readonly Random Random = new Random();
        /// <summary>The mails the server would send, per address, oldest first.</summary>
        public readonly Dictionary<string, List<string>> Mailbox = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        private readonly ServerAccountHub accountHub;
        private readonly ServerSocialHub socialHub;
        private readonly ServerGameHub gameHub;

        public ServerState()
        {
            accountHub = new ServerAccountHub(this);
            socialHub = new ServerSocialHub(this);
            gameHub = new ServerGameHub(this);
        }

        public object Handle(string hub, string method, HubCall call, string session)
        {
            var prefix = string.IsNullOrEmpty(call.GamePrefix) ? "bvb" : call.GamePrefix;
            ServerAccount me = null;
            Guid id;
            if (session != null && Sessions.TryGetValue(session, out id)) Accounts.TryGetValue(id, out me);
            if (me != null) me.LastOnline = DateTime.UtcNow;
            switch (hub)
            {
                case "account":
                case "api":
                case "feed":
                case "achievements":
                case "matchmaking":
                    return accountHub.Handle(hub, method, call.Signal, me, prefix);
                case "social":
                    return socialHub.Handle(method, call.Signal, Need(me), prefix);
                default:
                    return gameHub.Handle(method, call.Signal, Need(me), prefix);
            }
        }

        public static ServerAccount Need(ServerAccount me)
        {
            if (me == null) throw new ServerException("Not signed in");
            return me;
        }

        public ServerAccount Account(Guid id)
        {
            ServerAccount account;
            if (!Accounts.TryGetValue(id, out account)) throw new ServerException("Unknown account");
            return account;
        }

        /// <summary>Queues a message in the account's feed.</summary>
        public void Push(Guid accountId, ddNetMessageBase message)
        {
            ServerAccount account;
            if (!Accounts.TryGetValue(accountId, out account)) return;
            account.Outbox.Add(new StreamMessageEnvelope { Id = message.MessageID, Type = message.GetType().FullName, Json = MessageJson.Serialize(message) });
        }

        public ChatThread Thread(string id, params Guid[] users)
        {
            ChatThread thread;
            if (!Threads.TryGetValue(id, out thread)) Threads[id] = thread = new ChatThread { ChatThreadId = id, Users = users.ToList() };
            return thread;
        }

        public ChatThread ThreadOf(Guid a, Guid b)
        {
            return Thread(ChatThreadIds.ForTwoUsers(a, b), a, b);
        }

        public ChatThread NotificationsOf(Guid account)
        {
            return Thread("notifications-" + account, account);
        }

        /// <summary>Keeps a notification as a line of the given thread.</summary>
        public void Persist(ChatThread thread, Guid sender, ddNetMessageBase notification)
        {
            thread.ChatMessages.Add(new ChatThreadMessage { ChatThreadId = thread.ChatThreadId, Sender = sender, TimeUTC = DateTime.UtcNow, Notification = notification, Message = string.Empty });
        }

        /// <summary>Takes the matching lines out of the thread; each user's read count loses those of them that it counted.</summary>
        public int Remove(ChatThread thread, Predicate<ChatThreadMessage> match)
        {
            foreach (var user in thread.Users)
            {
                int read;
                if (Accounts.ContainsKey(user) && Accounts[user].ReadCounts.TryGetValue(thread.ChatThreadId, out read))
                    Accounts[user].ReadCounts[thread.ChatThreadId] = read - thread.ChatMessages.Take(read).Count(m => match(m));
            }
            return thread.ChatMessages.RemoveAll(match);
        }

        public FriendInfo FriendInfoOf(ServerAccount other, ServerFriendship friendship)
        {
            return new FriendInfo
            {
                ddNetAccountID = other.Id,
                DisplayName = other.DisplayName,
                ProfilePicUrl = other.ProfilePicUrl,
                AcceptedSelf = friendship.AcceptedSelf,
                AcceptedOther = friendship.AcceptedOther,
                GamesInfo = other.GamesInfo()
            };
        }

        /// <summary>The name itself when no other account has it, else the name with the first free number.</summary>
        public string FreeName(string name, Guid owner)
        {
            Func<string, bool> taken = n => Accounts.Values.Any(a => a.Id != owner && string.Equals(a.DisplayName, n, StringComparison.OrdinalIgnoreCase));
            if (!taken(name)) return name;
            int i = 2;
            while (taken(name + i)) i++;
            return name + i;
        }

        public void Mail(string address, string text)
        {
            List<string> mails;
            if (!Mailbox.TryGetValue(address, out mails)) Mailbox[address] = mails = new List<string>();
            mails.Add(text);
            Server.Log("mail to " + address + ": " + text);
        }

        public void Award(ServerAccount account, string prefix, string achievement)
        {
            Dictionary<string, DateTime> got;
            if (!account.Achievements.TryGetValue(prefix, out got)) account.Achievements[prefix] = got = new Dictionary<string, DateTime>();
            if (!got.ContainsKey(achievement)) got[achievement] = DateTime.UtcNow;
        }
    }
}
