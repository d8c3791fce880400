/*
 * The hub methods shared by every game, sent to whichever hub name the instance is built with.
 * Every public method passes its signal through Run, which hands the runner this instance and the
 * method name, with a fresh Guid per call. TGame only shapes the game-carrying replies. The V2
 * reload command reaches MyGamesAsTurnSteps through MessageManager.GameHub.
 */
using System;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.BaseLogic.ddNetMessaging.Signals.Interactions;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.BaseLogic.ddNetMessaging.Signals.Statistics;
using Promises;

namespace Assets._DDNetLibs.Net.SignalRHubs
{
    /// <summary>
    /// The hub methods every game has: games, turns, queue, chat in a game, statistics and ranking.
    /// A game's hub adds its own move requests.
    /// </summary>
    public class GameHubBase<TGame, TStatistics, TAdditionalData> : IGameHubBase
    {
        /// <summary>
        /// Set once by the constructor; the setter is private, so the hub an instance targets never
        /// changes.
        /// </summary>
        public string HubName { get; private set; }

        public GameHubBase(string hubName)
        {
            HubName = hubName;
        }

        /// <summary>
        /// Unlike the static Social class, which passes a hub name string, Run passes the hub
        /// object itself to the runner.
        /// </summary>
        private Promise<TReply> Run<TReply, TSignal>(string method, TSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<TReply, TSignal>(this, method, signal, Guid.NewGuid());
        }

        /// <summary>
        /// The reply is typed with the hub's own TGame.
        /// </summary>
        public Promise<GameReplySignal<TGame>> Game(GameSignal signal) { return Run<GameReplySignal<TGame>, GameSignal>("Game", signal); }

        public Promise<MyGamesReplySignal<TGame>> MyGames(EmptySignal signal) { return Run<MyGamesReplySignal<TGame>, EmptySignal>("MyGames", signal); }

        /// <summary>
        /// Replies with every game as its setup data plus turn steps, split into running,
        /// unarchived ended and AI-seat lists. DisplayReloadGameV2CommandBase searches all three.
        /// </summary>
        public Promise<MyGamesAsTurnStepsReply> MyGamesAsTurnSteps(EmptySignal signal) { return Run<MyGamesAsTurnStepsReply, EmptySignal>("MyGamesAsTurnSteps", signal); }

        /// <summary>
        /// The reply is a plain IntegerSignal count.
        /// </summary>
        public Promise<IntegerSignal> MyRunningGamesWithMyTurnCount(EmptySignal signal) { return Run<IntegerSignal, EmptySignal>("MyRunningGamesWithMyTurnCount", signal); }

        public Promise<BoolSignal> ArchiveGame(GuidSignal signal) { return Run<BoolSignal, GuidSignal>("ArchiveGame", signal); }

        /// <summary>
        /// Each of these game commands returns a GameCommandReplySignal rather than a BoolSignal.
        /// </summary>
        public Promise<GameCommandReplySignal> EndGameBecauseOfDueTime(GuidSignal signal) { return Run<GameCommandReplySignal, GuidSignal>("EndGameBecauseOfDueTime", signal); }

        public Promise<GameCommandReplySignal> Surrender(SurrenderSignal signal) { return Run<GameCommandReplySignal, SurrenderSignal>("Surrender", signal); }

        public Promise<GameCommandReplySignal> CreateCustomGame(CustomGameSignal signal) { return Run<GameCommandReplySignal, CustomGameSignal>("CreateCustomGame", signal); }

        public Promise<GameCommandReplySignal> CustomGameReply(CustomGameReplySignal signal) { return Run<GameCommandReplySignal, CustomGameReplySignal>("CustomGameReply", signal); }

        public Promise<BoolSignal> JoinQueue(JoinQueueSignal signal) { return Run<BoolSignal, JoinQueueSignal>("JoinQueue", signal); }

        /// <summary>
        /// A BoolSignal is both the request and the reply.
        /// </summary>
        public Promise<BoolSignal> FastQueue(BoolSignal signal) { return Run<BoolSignal, BoolSignal>("FastQueue", signal); }

        public Promise<BoolSignal> ChatInGame(ChatInGameSignal signal) { return Run<BoolSignal, ChatInGameSignal>("ChatInGame", signal); }

        /// <summary>
        /// Asks for the chat thread of the game whose id is given.
        /// </summary>
        public Promise<ChatThreadSignal> RequestChatThreadForGame(GuidSignal signal) { return Run<ChatThreadSignal, GuidSignal>("RequestChatThreadForGame", signal); }

        public Promise<StatisticsReplySignal> Statistics(GuidSignal signal) { return Run<StatisticsReplySignal, GuidSignal>("Statistics", signal); }

        /// <summary>
        /// Statistics and Ranking both take a GuidSignal and reply with their own signal types.
        /// </summary>
        public Promise<RankingReplySignal> Ranking(GuidSignal signal) { return Run<RankingReplySignal, GuidSignal>("Ranking", signal); }
    }
}
