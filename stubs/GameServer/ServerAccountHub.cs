// Stand-in for the game's server: sign-in, the message feed, api commands, achievements and the queue info.
using System;
using System.Linq;
using ddNet.BaseLogic.ddNetApiCommands.Replys;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using ddNet.BaseLogic.Messaging.ddNetMessaging.Signals;
using ddNet.BaseLogic.Profile;
using ddNet.BaseLogic.Shared;
using ddNet.Logic.Base.ddNetApiCommands;
using ddNetMessaging.Signals.Admin;

namespace GameServer
{
    public class ServerAccountHub
    {
        private readonly ServerState state;

        public ServerAccountHub(ServerState state)
        {
            this.state = state;
        }

        public object Handle(string hub, string method, object signal, ServerAccount me, string prefix)
        {
            switch (hub + "." + method)
            {
                case "account.Login":
                    return Login((LoginSignal)signal);
                case "feed.Poll":
                    me = ServerState.Need(me);
                    var reply = new PollReply { ServerTime = DateTime.UtcNow, Messages = me.Outbox.ToList() };
                    me.Outbox.Clear();
                    return reply;
                case "achievements.MyAchievementsForGame":
                    me = ServerState.Need(me);
                    var info = new AchievementInfo();
                    foreach (var pair in me.Achievements) info.TriggeredAchievements[pair.Key] = pair.Value.ToDictionary(a => a.Key, a => a.Value);
                    return new AchievementsReplySignal { AchievementInfo = info };
                case "matchmaking.MatchMakingRequestInfo":
                    me = ServerState.Need(me);
                    var gamePrefix = ((StringSignal)signal).Value ?? prefix;
                    int count;
                    me.QueueRequests.TryGetValue(gamePrefix, out count);
                    return new MatchMakingRequestInfoSignal { MatchMakingQueueRequest = new MatchMakingQueueRequest { GamePrefix = gamePrefix, RequestedGamesCount = count } };
                case "api.CreatePasswordResetTokenApiCommand":
                    return CreateResetToken((CreatePasswordResetTokenApiCommand)signal);
                case "api.ResetPasswordApiCommand":
                    return ResetPassword((ResetPasswordApiCommand)signal);
                case "api.MergeKeySetRequestCommand":
                    me = ServerState.Need(me);
                    me.MergeKey = new string(Enumerable.Range(0, 8).Select(i => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[state.Random.Next(32)]).ToArray());
                    return new MergeKeySetReply { AccountMergeKeySet = new AccountMergeKeySet { AccountName = me.DisplayName, Key = me.MergeKey } };
            }
            throw new ServerException("Unknown method " + hub + "." + method);
        }

        /// <summary>
        /// Signs in by e-mail and password when they are given, else by the device's user key; an
        /// unknown key (or none), or an unknown e-mail with Register, registers a new account.
        /// </summary>
        private SessionInfo Login(LoginSignal signal)
        {
            ServerAccount account;
            if (!string.IsNullOrEmpty(signal.Email))
            {
                account = state.Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, signal.Email, StringComparison.OrdinalIgnoreCase));
                if (account == null ? !signal.Register : account.Password != signal.Password) throw new ServerException("Wrong e-mail address or password");
            }
            else
            {
                account = state.Accounts.Values.FirstOrDefault(a => a.UserKey == signal.UserKey && signal.UserKey != null);
            }
            if (account == null)
            {
                account = new ServerAccount { Email = signal.Email, Password = signal.Password, ProfilePicUrl = signal.ProfilePicUrl };
                account.DisplayName = state.FreeName(string.IsNullOrWhiteSpace(signal.DisplayName) ? "Player" : signal.DisplayName.Trim(), account.Id);
                state.Accounts[account.Id] = account;
                Server.Log("registered " + account.DisplayName + " (" + account.Id + ")");
            }
            if (!string.IsNullOrEmpty(signal.GamePrefix) && !account.Games.Contains(signal.GamePrefix)) account.Games.Add(signal.GamePrefix);
            var token = Guid.NewGuid().ToString("N");
            state.Sessions[token] = account.Id;
            return new SessionInfo { Token = token, AccountId = account.Id, UserKey = account.UserKey, DisplayName = account.DisplayName };
        }

        private ResetPasswordApiReply CreateResetToken(CreatePasswordResetTokenApiCommand command)
        {
            var account = state.Accounts.Values.FirstOrDefault(a => a.Email != null && string.Equals(a.Email, command.Email, StringComparison.OrdinalIgnoreCase));
            if (account == null) return new ResetPasswordApiReply { Done = false, ResetPasswordError = "No account with this e-mail address." };
            account.ResetToken = state.Random.Next(100000, 1000000).ToString();
            state.Mail(account.Email, "Your password reset code: " + account.ResetToken);
            return new ResetPasswordApiReply { Done = true };
        }

        private ResetPasswordApiReply ResetPassword(ResetPasswordApiCommand command)
        {
            var account = state.Accounts.Values.FirstOrDefault(a => a.Email != null && string.Equals(a.Email, command.Email, StringComparison.OrdinalIgnoreCase));
            if (account == null || account.ResetToken == null || account.ResetToken != command.Token)
                return new ResetPasswordApiReply { Done = false, ResetPasswordError = "The code is not valid." };
            if (string.IsNullOrEmpty(command.NewPassword)) return new ResetPasswordApiReply { Done = false, ResetPasswordError = "The new password is empty." };
            account.Password = command.NewPassword;
            account.ResetToken = null;
            return new ResetPasswordApiReply { Done = true };
        }
    }
}
