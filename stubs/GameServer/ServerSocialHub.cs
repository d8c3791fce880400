// Stand-in for the game's server: profiles, friends, chat threads, persisted notifications and replays.
using System;
using System.Linq;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.PrivacyPolicy;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using ddNet.Logic.Base.ddNetMessaging;

namespace GameServer
{
    public class ServerSocialHub
    {
        private const int MaxNameLength = 24;
        private readonly ServerState state;

        public ServerSocialHub(ServerState state)
        {
            this.state = state;
        }

        public object Handle(string method, object signal, ServerAccount me, string prefix)
        {
            switch (method)
            {
                case "ReportOnline":
                    var game = ((StringSignal)signal).Value;
                    if (!string.IsNullOrEmpty(game) && !me.Games.Contains(game)) me.Games.Add(game);
                    return new BoolSignal(true);
                case "Profile":
                    return new ProfileReplySignal { Profile = state.Account(((GuidSignal)signal).Guid).Info() };
                case "Friends":
                    var owner = state.Account(((GuidSignal)signal).Guid);
                    var friends = new FriendsReplySignal();
                    foreach (var pair in owner.Friends) friends.Friends.Add(state.FriendInfoOf(state.Account(pair.Key), pair.Value));
                    return friends;
                case "PublishFriendRequest":
                    return new BoolSignal(PublishFriendRequest(me, ((FriendInfoSignal)signal).FriendInfo.ddNetAccountID, prefix));
                case "AnswerFriendRequest":
                    return new BoolSignal(AnswerFriendRequest(me, (AnswerFriendRequestSignal)signal));
                case "RemoveFriend":
                    return new BoolSignal(RemoveFriend(me, ((GuidSignal)signal).Guid));
                case "SearchForUsersWithDisplayName":
                    var text = (((StringSignal)signal).Value ?? string.Empty).Trim();
                    var users = new UsersReplySignal();
                    if (text.Length > 0)
                        users.Users = state.Accounts.Values.Where(a => a.DisplayName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                            .OrderBy(a => a.DisplayName).Take(20).Select(a => a.Info()).ToList();
                    return users;
                case "SetDisplayName":
                case "SetProfileImage":
                    return SetNameAndImage(me, (SetProfileNameAndImageSignal)signal, method == "SetDisplayName");
                case "DeleteAccount":
                    DeleteAccount(me);
                    return new BoolSignal(true);
                case "SignPrivacyPolicy":
                    var policy = (SignPrivacyPolicySignal)signal;
                    me.PrivacySigned = policy.AcceptEula && policy.AcceptPrivacyPolicy && policy.AcceptTermsOfUse;
                    return new BoolSignal(me.PrivacySigned);
                case "MyChatThreadInfosWithFriends":
                    return ChatThreads(me);
                case "RequestNotificationsThreadForUser":
                    return new ChatThreadSignal { ChatThread = state.NotificationsOf(me.Id) };
                case "ChatToUser":
                    return ChatToUser(me, (ChatToUserSignal)signal);
                case "MarkChatThreadRead":
                    var read = (MarkChatThreadReadSignal)signal;
                    me.ReadCounts[read.ChatThreadId] = read.ReadCount;
                    return new BoolSignal(true);
                case "RemovePersistedNotification":
                    var remove = (RemovePersistedNotificationSignal)signal;
                    int removed = state.Remove(state.NotificationsOf(me.Id), m => m.Notification != null && m.Notification.MessageID == remove.MessageID);
                    if (remove.CreatorID != Guid.Empty)
                        removed += state.Remove(state.ThreadOf(me.Id, remove.CreatorID), m => m.Notification != null && m.Notification.MessageID == remove.MessageID);
                    return new BoolSignal(removed > 0);
                case "Replays":
                    var whose = (GuidAndPrefixSignal)signal;
                    var replays = new ReplaysReplySignal();
                    foreach (var id in state.Account(whose.Guid).Replays)
                        if (state.Replays.ContainsKey(id) && (whose.GamePrefix == null || state.Games[id].Prefix == whose.GamePrefix)) replays.Replays.Add(state.Replays[id]);
                    return replays;
                case "ConcreteReplay":
                    var replayId = ((GuidSignal)signal).Guid;
                    if (!state.Replays.ContainsKey(replayId)) throw new ServerException("Unknown replay");
                    return new ReplayReplySignal { Replay = state.Replays[replayId] };
                case "RemoveReplayFromAccount":
                    return new BoolSignal(me.Replays.Remove(((RemoveReplayFromAccountSignal)signal).ReplayId));
            }
            throw new ServerException("Unknown method social." + method);
        }

        private bool PublishFriendRequest(ServerAccount me, Guid otherId, string prefix)
        {
            ServerAccount other;
            if (otherId == me.Id || !state.Accounts.TryGetValue(otherId, out other)) return false;
            ServerFriendship mine, theirs;
            me.Friends.TryGetValue(otherId, out mine);
            other.Friends.TryGetValue(me.Id, out theirs);
            if (mine != null && mine.AcceptedSelf) return true;
            me.Friends[otherId] = new ServerFriendship { AcceptedSelf = true, AcceptedOther = theirs != null && theirs.AcceptedSelf };
            other.Friends[me.Id] = new ServerFriendship { AcceptedSelf = theirs != null && theirs.AcceptedSelf, AcceptedOther = true };
            if (theirs != null && theirs.AcceptedSelf)
            {
                state.Push(otherId, new NotifyFriendRequestAnswer { GamePrefix = prefix });
                return true;
            }
            var request = new NotifyFriendRequest { SenderId = me.Id, SenderName = me.DisplayName, GamePrefix = prefix };
            var thread = state.ThreadOf(me.Id, otherId);
            state.Persist(thread, me.Id, request);
            me.ReadCounts[thread.ChatThreadId] = thread.ChatMessages.Count;
            state.Push(otherId, request);
            return true;
        }

        private bool AnswerFriendRequest(ServerAccount me, AnswerFriendRequestSignal answer)
        {
            ServerAccount other;
            if (!state.Accounts.TryGetValue(answer.FriendId, out other)) return false;
            state.Remove(state.ThreadOf(me.Id, other.Id), m => m.Notification is NotifyFriendRequest);
            if (answer.Accept && !answer.Block)
            {
                me.Friends[other.Id] = new ServerFriendship { AcceptedSelf = true, AcceptedOther = other.Friends.ContainsKey(me.Id) && other.Friends[me.Id].AcceptedSelf };
                other.Friends[me.Id] = new ServerFriendship { AcceptedSelf = me.Friends[other.Id].AcceptedOther, AcceptedOther = true };
            }
            else
            {
                me.Friends.Remove(other.Id);
                other.Friends.Remove(me.Id);
            }
            state.Push(other.Id, new NotifyFriendRequestAnswer());
            return true;
        }

        private bool RemoveFriend(ServerAccount me, Guid otherId)
        {
            bool removed = me.Friends.Remove(otherId);
            ServerAccount other;
            if (state.Accounts.TryGetValue(otherId, out other)) other.Friends.Remove(me.Id);
            if (removed) state.Push(otherId, new NotifyRemovedFromFriendList());
            return removed;
        }

        private SetProfileNameAndImageReplySignal SetNameAndImage(ServerAccount me, SetProfileNameAndImageSignal signal, bool changeName)
        {
            var reply = new SetProfileNameAndImageReplySignal();
            if (changeName)
            {
                var name = (signal.DisplayName ?? string.Empty).Trim();
                if (name.Length == 0 || name.Length > MaxNameLength)
                {
                    reply.ErrorCode = "invalid";
                    reply.DisplayName = me.DisplayName;
                    return reply;
                }
                if (state.FreeName(name, me.Id) != name)
                {
                    reply.ErrorCode = "taken";
                    reply.DisplayName = me.DisplayName;
                    return reply;
                }
                me.DisplayName = name;
                reply.NameChanged = name != signal.DisplayName;
            }
            if (!string.IsNullOrEmpty(signal.ProfilePicUrl)) me.ProfilePicUrl = signal.ProfilePicUrl;
            reply.Done = true;
            reply.DisplayName = me.DisplayName;
            reply.ProfilePicUrl = me.ProfilePicUrl;
            return reply;
        }

        private void DeleteAccount(ServerAccount me)
        {
            foreach (var other in me.Friends.Keys.ToList()) RemoveFriend(me, other);
            foreach (var queue in state.Queue.Values) queue.RemoveAll(id => id == me.Id);
            foreach (var token in state.Sessions.Where(pair => pair.Value == me.Id).Select(pair => pair.Key).ToList()) state.Sessions.Remove(token);
            state.Accounts.Remove(me.Id);
            Server.Log("deleted " + me.DisplayName);
        }

        private ChatThreadWithFriendInfosSignal ChatThreads(ServerAccount me)
        {
            var reply = new ChatThreadWithFriendInfosSignal();
            var others = me.Friends.Keys.ToList();
            foreach (var thread in state.Threads.Values)
                if (thread.Users.Count == 2 && thread.Users.Contains(me.Id) && thread.ChatMessages.Count > 0)
                {
                    var other = thread.Users.First(u => u != me.Id);
                    if (!others.Contains(other) && state.Accounts.ContainsKey(other)) others.Add(other);
                }
            foreach (var otherId in others)
            {
                var other = state.Account(otherId);
                var thread = state.ThreadOf(me.Id, otherId);
                int read;
                me.ReadCounts.TryGetValue(thread.ChatThreadId, out read);
                ServerFriendship friendship;
                if (!me.Friends.TryGetValue(otherId, out friendship)) friendship = new ServerFriendship();
                reply.ChatThreadWithFriendInfos.Add(new ChatThreadWithFriendInfo
                {
                    Marker = new ChatThreadMarker
                    {
                        ChatThreadId = thread.ChatThreadId,
                        Users = thread.Users.ToList(),
                        MessageCount = thread.ChatMessages.Count,
                        ReadCount = read
                    },
                    FriendInfo = state.FriendInfoOf(other, friendship),
                    ChatThread = thread
                });
            }
            return reply;
        }

        private ChatThreadMessageSignal ChatToUser(ServerAccount me, ChatToUserSignal signal)
        {
            var other = state.Account(signal.UserId);
            var thread = state.ThreadOf(me.Id, other.Id);
            var message = new ChatThreadMessage { ChatThreadId = thread.ChatThreadId, Sender = me.Id, Message = signal.Message == null ? string.Empty : signal.Message.Message, TimeUTC = DateTime.UtcNow };
            thread.ChatMessages.Add(message);
            me.ReadCounts[thread.ChatThreadId] = thread.ChatMessages.Count;
            state.Push(other.Id, new NotifyNewChatMessage { ChatThreadId = thread.ChatThreadId, Msg = message });
            return new ChatThreadMessageSignal { Message = message };
        }
    }
}
