/*
 * Static helpers for online services: a repeating online-presence report and promise-returning
 * wrappers for matchmaking, chat, pending turns and account-merge data. Each wrapper creates a
 * Deferred, updates the matching manager from the network reply and then resolves it, or rejects
 * it when the request fails. Callers therefore chain on the returned promise instead of on the raw
 * network calls.
 */
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using System.Linq;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.BaseLogic.Profile;

using ddNet.BaseLogic.ddNetApiCommands.Replys;
using ddNet.Logic.Base.ddNetApiCommands;
using Promises;
using _DDNetSharedScripts.Helpers;
using Assets._DDNetLibs.Net;

namespace _DDNetSharedScripts.Helpers
{
	public class NetHelpers
	{
		public static Run CreateReportOnlineTask(string gamePrefix)
		{
			// Schedules the report on a 30-second cycle; each tick sends only while SRManager
			// reports online, and callers hold the returned Run.
			return Run.Every(30, 30, delegate
			                       {
				if (SRManager.Instance.IsOnline) {
					Net.Social.ReportOnline(new StringSignal(gamePrefix));
				}
			});
		}

		public static Promise<MatchMakingRequestInfoSignal> CheckIfUserIsInRankedQueue(string gamePrefix)
		{
			var def = new Deferred<MatchMakingRequestInfoSignal>();
			Net.MatchMaking.MatchMakingRequestInfo(new StringSignal(gamePrefix)).Done((signal) =>
				{
					// Any requested ranked games count as being in the queue; the manager's ranked
					// state is updated before the signal is passed on.
					if (signal.MatchMakingQueueRequest.RequestedGamesCount > 0) {
						NewGameManager.Instance.EnterRankedClicked();
					} else {
						NewGameManager.Instance.ExitRankedClicked();
					}
					def.Resolve(signal);
				}).Fail(() =>
				{
					def.Reject();
				});

			return def.Promise();
		}

		public static Promise CheckForChatMessages()
		{
			var def = new Deferred();

			Net.Social.MyChatThreadInfosWithFriends(new EmptySignal()).Done(signal =>
				                                                   {
					ChatThreadsManager.Instance.Init(signal.ChatThreadWithFriendInfos);
					def.Resolve();
				}).Fail(() =>
				{
					def.Reject();
				});

			return def.Promise();
		}


		public static Promise CheckForOpenGamesWhereItIsMyTurn()
		{
			var def = new Deferred();

			// On failure of the first call the promise is rejected; otherwise it is resolved once the
			// count is set.
			MessageManager.GameHub.MyRunningGamesWithMyTurnCount(new EmptySignal()).Done(signal =>
				{
					Net.Social.RequestNotificationsThreadForUser(new StringSignal(ddNetIdentityManager.Instance.GamePrefix)).Done(ct =>
						{
						// Adds this game's custom two-player game notifications to the
						// running-games count, e.g. 2 running games plus 1 such notification gives
						// 3.
						int customGameCount = ct.ChatThread.ChatMessages.Count(msg => msg.Notification != null && msg.Notification.GamePrefix == ddNetIdentityManager.Instance.GamePrefix && msg.Notification.MessageType == "ddNet.BaseLogic.ddNetMessaging.NotifyCustomTwoPlayerGameCreated");
						BaseManagerHolder.OnlinePlayManager.SetOpenOnlineGames(signal.Integer + customGameCount);
						def.Resolve();
					}).Fail(() =>
						{
						// Falls back to the running-games count alone.
						BaseManagerHolder.OnlinePlayManager.SetOpenOnlineGames(signal.Integer);
						def.Resolve();
					});
				}).Fail(() =>
				{
					def.Reject();
				});

			return def.Promise();
		}

		public static Promise<MergeKeySetReply> AccountMergeInfos()
		{
			var def = new Deferred<MergeKeySetReply>();

			zfMonoBehaviourSingleton<WebServiceHelper>.Instance.ApiCall<MergeKeySetReply, MergeKeySetRequestCommand>(new MergeKeySetRequestCommand()).Done(wrapper =>
				                                                   {
					// Passes on only the reply inside the API wrapper; on failure the wrapper is
					// dropped and the promise is rejected with no detail.
					def.Resolve(wrapper.Reply);
				}).Fail(wrapper =>
				{
					def.Reject();
				});
			return def.Promise();
		}
	}
}
