/*
 * Static wrappers for the "social" server hub. Each method sends one typed signal to the hub
 * method of the same name and returns the runner's promise of the typed reply. A fresh Guid goes
 * with every call, so no two requests share an id. Nothing is cached or checked here; callers such
 * as ProfileRepo add any state on top.
 */
using System;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.PrivacyPolicy;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using Assets._DDNetLibs.Net.SignalRHubs;
using Promises;

namespace Assets._DDNetLibs.Net.Net
{
    /// <summary>
    /// Profiles, friends, chat threads, persisted notifications and replays of the signed-in account (server hub "social").
    /// Also reached as Net.Social and Net.Net.Social.
    /// </summary>
    public class Social
    {
        /// <summary>
        /// The constructor is protected and every member is static, so the class is used as
        /// Social.Method without an instance.
        /// </summary>
        protected Social() { }

        /// <summary>
        /// Every call goes to this one hub name, so a hub renamed on the server breaks all of these
        /// calls at once.
        /// </summary>
        private const string Hub = "social";

        /// <summary>
        /// The string argument travels as a StringSignal. The BoolSignal reply is the server's
        /// answer, passed through unread.
        /// </summary>
        public static Promise<BoolSignal> ReportOnline(StringSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<BoolSignal, StringSignal>(Hub, "ReportOnline", signal, Guid.NewGuid());
        }

        /// <summary>
        /// ProfileRepo.Profile calls this with an account Guid and takes the Profile out of the
        /// reply.
        /// </summary>
        public static Promise<ProfileReplySignal> Profile(GuidSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<ProfileReplySignal, GuidSignal>(Hub, "Profile", signal, Guid.NewGuid());
        }

        /// <summary>
        /// ProfileRepo.Friends turns the reply's Friends list into a dictionary keyed by account
        /// id.
        /// </summary>
        public static Promise<FriendsReplySignal> Friends(GuidSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<FriendsReplySignal, GuidSignal>(Hub, "Friends", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Sends a friend request built from a FriendInfoSignal. The AnswerFriendRequest method
        /// below carries the other side's answer.
        /// </summary>
        public static Promise<BoolSignal> PublishFriendRequest(FriendInfoSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<BoolSignal, FriendInfoSignal>(Hub, "PublishFriendRequest", signal, Guid.NewGuid());
        }

        public static Promise<BoolSignal> AnswerFriendRequest(AnswerFriendRequestSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<BoolSignal, AnswerFriendRequestSignal>(Hub, "AnswerFriendRequest", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Removes the friend on the server only; the list cached in ProfileRepo changes only
        /// through ProfileRepo.RemoveFriend.
        /// </summary>
        public static Promise<BoolSignal> RemoveFriend(GuidSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<BoolSignal, GuidSignal>(Hub, "RemoveFriend", signal, Guid.NewGuid());
        }

        /// <summary>
        /// The search text is sent as is, and the reply lists the matching users.
        /// </summary>
        public static Promise<UsersReplySignal> SearchForUsersWithDisplayName(StringSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<UsersReplySignal, StringSignal>(Hub, "SearchForUsersWithDisplayName", signal, Guid.NewGuid());
        }

        /// <summary>
        /// SetDisplayName and SetProfileImage share both signal and reply types and differ only in
        /// the hub method called.
        /// </summary>
        public static Promise<SetProfileNameAndImageReplySignal> SetDisplayName(SetProfileNameAndImageSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<SetProfileNameAndImageReplySignal, SetProfileNameAndImageSignal>(Hub, "SetDisplayName", signal, Guid.NewGuid());
        }

        public static Promise<SetProfileNameAndImageReplySignal> SetProfileImage(SetProfileNameAndImageSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<SetProfileNameAndImageReplySignal, SetProfileNameAndImageSignal>(Hub, "SetProfileImage", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Takes an EmptySignal because the target is the account the connection is signed in as.
        /// </summary>
        public static Promise<BoolSignal> DeleteAccount(EmptySignal signal)
        {
            return ddNetSignalRHubRunner.Execute<BoolSignal, EmptySignal>(Hub, "DeleteAccount", signal, Guid.NewGuid());
        }

        public static Promise<BoolSignal> SignPrivacyPolicy(SignPrivacyPolicySignal signal)
        {
            return ddNetSignalRHubRunner.Execute<BoolSignal, SignPrivacyPolicySignal>(Hub, "SignPrivacyPolicy", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Lists the signed-in account's chat threads together with friend details, which is the
        /// data ChatThreadInfoObject rows are built from.
        /// </summary>
        public static Promise<ChatThreadWithFriendInfosSignal> MyChatThreadInfosWithFriends(EmptySignal signal)
        {
            return ddNetSignalRHubRunner.Execute<ChatThreadWithFriendInfosSignal, EmptySignal>(Hub, "MyChatThreadInfosWithFriends", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Returns the notifications thread for the user named in the string.
        /// </summary>
        public static Promise<ChatThreadSignal> RequestNotificationsThreadForUser(StringSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<ChatThreadSignal, StringSignal>(Hub, "RequestNotificationsThreadForUser", signal, Guid.NewGuid());
        }

        /// <summary>
        /// The reply is the stored message, returned as a ChatThreadMessageSignal.
        /// </summary>
        public static Promise<ChatThreadMessageSignal> ChatToUser(ChatToUserSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<ChatThreadMessageSignal, ChatToUserSignal>(Hub, "ChatToUser", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Marks the thread given in the signal as read.
        /// </summary>
        public static Promise<BoolSignal> MarkChatThreadRead(MarkChatThreadReadSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<BoolSignal, MarkChatThreadReadSignal>(Hub, "MarkChatThreadRead", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Deletes one persisted notification from the server.
        /// </summary>
        public static Promise<BoolSignal> RemovePersistedNotification(RemovePersistedNotificationSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<BoolSignal, RemovePersistedNotificationSignal>(Hub, "RemovePersistedNotification", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Takes a Guid together with a prefix and returns the matching replays.
        /// </summary>
        public static Promise<ReplaysReplySignal> Replays(GuidAndPrefixSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<ReplaysReplySignal, GuidAndPrefixSignal>(Hub, "Replays", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Fetches a single replay by its Guid.
        /// </summary>
        public static Promise<ReplayReplySignal> ConcreteReplay(GuidSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<ReplayReplySignal, GuidSignal>(Hub, "ConcreteReplay", signal, Guid.NewGuid());
        }

        /// <summary>
        /// Removes a replay from the account on the server.
        /// </summary>
        public static Promise<BoolSignal> RemoveReplayFromAccount(RemoveReplayFromAccountSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<BoolSignal, RemoveReplayFromAccountSignal>(Hub, "RemoveReplayFromAccount", signal, Guid.NewGuid());
        }
    }
}
