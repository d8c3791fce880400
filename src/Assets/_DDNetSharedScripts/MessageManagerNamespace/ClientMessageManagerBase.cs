using System;
using System.Collections.Generic;
using _DDNetLibs;
using Assets._DDNetLibs.Net.SignalRHubs;
using Assets.Scripts.Commands;
using ddNet.BaseLogic.BaseController;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Interactions;
using ddNet.BaseLogic.MatchMaking;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._DDNetSharedScripts.MessageManagerNamespace
{
    /// <summary>
    /// The client's command queues. Display* and Interaction* commands share the display queue;
    /// the moves they lead to go through the interaction queue, the player's requests through the
    /// request queue. The queues may be filled from any thread (the AI plays on the thread pool);
    /// the commands run one at a time on the main thread, each after the promise of the one before
    /// has settled. A move waits until every display before it has been shown.
    /// </summary>
    public abstract class ClientMessageManagerBase<TGame, TPlayer, TStatistics, TSelf> : zfMonoBehaviourSingleton<TSelf>, IMessageManagerBase
        where TGame : IBaseGame<TGame, TPlayer, TStatistics>
        where TPlayer : IBasePlayer<TPlayer, TStatistics>
        where TStatistics : IGameStatistics
        where TSelf : ClientMessageManagerBase<TGame, TPlayer, TStatistics, TSelf>
    {
        /// <summary>
        /// Moves of an online game, sent to the server together when the turn ends.
        /// </summary>
        public List<IddNetSignal> QueuedServerMessages = new List<IddNetSignal>();

        private readonly object sync = new object();
        private readonly Queue<ICommand> displayQueue = new Queue<ICommand>();
        private readonly Queue<ICommand> interactionQueue = new Queue<ICommand>();
        private readonly Queue<ICommand> requestQueue = new Queue<ICommand>();
        private ICommand running;
        private int runId;

        public abstract IGameHubBase GetGameHub();

        protected abstract void SetSpecificGameReferences();

        protected abstract void RegisterListeners();

        protected virtual void Start()
        {
            SetSpecificGameReferences();
            RegisterListeners();
        }

        protected virtual void Update()
        {
            RunQueues();
        }

        public void TryDisplay(ICommand command)
        {
            Enqueue(displayQueue, command);
        }

        public void TryInteraction(ICommand command)
        {
            Enqueue(interactionQueue, command);
        }

        /// <summary>
        /// A move that comes when its game is no longer on screen (the computer's, made on its
        /// thread while the game was left) is dropped; EndGame clears the game before it empties
        /// the queues, so none slips in between.
        /// </summary>
        public void TryRequest(ICommand command)
        {
            lock (sync)
            {
                if (GameHolderBase<TGame, TPlayer, TStatistics>.Instance.CurrentGameGuid != Guid.Empty)
                    requestQueue.Enqueue(command);
            }
        }

        private void Enqueue(Queue<ICommand> queue, ICommand command)
        {
            lock (sync)
            {
                queue.Enqueue(command);
            }
        }

        /// <summary>
        /// Starts queued commands until one is still pending. A command whose promise settles at
        /// once lets the next one start in the same frame.
        /// </summary>
        private void RunQueues()
        {
            while (true)
            {
                ICommand next;
                int id;
                lock (sync)
                {
                    if (running != null)
                        return;
                    if (displayQueue.Count > 0)
                        next = displayQueue.Dequeue();
                    else if (interactionQueue.Count > 0)
                        next = interactionQueue.Dequeue();
                    else if (requestQueue.Count > 0)
                        next = requestQueue.Dequeue();
                    else
                        return;
                    running = next;
                    id = ++runId;
                }
                Promises.Promise<Exception> promise;
                try
                {
                    promise = next.Execute();
                }
                catch (Exception ex)
                {
                    Db.LogException(next.GetType().Name + " failed", ex);
                    Finished(id);
                    continue;
                }
                promise.Fail((Exception ex) =>
                {
                    if (ex != null)
                        Db.LogException(next.GetType().Name + " failed", ex);
                    else
                        Db.LogWarning(next.GetType().Name + " failed");
                });
                promise.Always(() => Finished(id));
            }
        }

        private void Finished(int id)
        {
            lock (sync)
            {
                if (id == runId)
                    running = null;
            }
        }

        /// <summary>
        /// Drops every queued command and stops waiting for the one that runs.
        /// </summary>
        public void EmptyQueues()
        {
            lock (sync)
            {
                displayQueue.Clear();
                interactionQueue.Clear();
                requestQueue.Clear();
                running = null;
                runId++;
            }
        }

        public void DisplayStartGame(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> playerIdNamePics, Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData)
        {
            TryDisplay(new DisplayStartGameCommand(local, gameType, aiplayers, playerIdNamePics, localplayers, gameid, turntimeminutes, additionalGameData));
        }

        public void DisplayReadyToPlay(Guid gameid)
        {
            TryDisplay(new DisplayReadyToPlayCommand(gameid));
        }

        /// <summary>
        /// Shows a game whose whole state is at hand (stored locally or kept up to date here).
        /// </summary>
        public void DisplayReloadGame(TGame game, bool isLocal)
        {
            TryDisplay(new DisplayReloadGameCommand(game, isLocal));
        }

        /// <summary>
        /// Shows a game sent by the server: it is rebuilt from its setup data and its moves.
        /// </summary>
        public void DisplayReloadGameV2(TGame game, bool isLocal)
        {
            TryDisplay(new DisplayReloadGameV2Command(game, isLocal));
        }

        public void DisplayReplayGame(GameReplayData data)
        {
            EmptyQueues();
            TryDisplay(new DisplayReplayGameCommand(data));
        }

        /// <summary>
        /// Plays the next move of the replay on screen.
        /// </summary>
        public void InteractionAdvanceReplay()
        {
            var replay = DisplayReplayGameCommand.Current;
            if (replay != null)
                TryInteraction(new ActionCommand(replay.AdvanceReplay));
        }

        /// <summary>
        /// Leaves the game on screen, to the running games list or to the main menu. The queued
        /// commands are dropped; one that runs ends in its game before the game is left (a step
        /// the tutorial holds is dropped with it), and none starts until EndGame has cleared the
        /// game and emptied the queues.
        /// </summary>
        public void RequestBackToMenu(bool toRunning = false)
        {
            bool held = TutorialManager.Instance.DropHolds();
            lock (sync)
            {
                displayQueue.Clear();
                interactionQueue.Clear();
                requestQueue.Clear();
                if (held)
                {
                    running = null;
                    runId++;
                }
                displayQueue.Enqueue(new LeaveCommand(toRunning));
            }
            QueuedServerMessages.Clear();
            var replay = DisplayReplayGameCommand.Current;
            if (replay != null)
                replay.Stop();
            RunQueues();
        }

        /// <summary>
        /// Puts another known game on screen.
        /// </summary>
        public void RequestChangeGame(Guid gameId)
        {
            var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
            if (!holder.Games.ContainsKey(gameId))
            {
                Db.LogError("RequestChangeGame: game " + gameId + " is not known");
                return;
            }
            EmptyQueues();
            QueuedServerMessages.Clear();
            var data = holder.Games[gameId];
            DisplayReloadGame(data.Data, data.IsLocal);
        }

        /// <summary>
        /// The player gives up: in a local game the rules apply it at once, online the server is
        /// told and its answer comes back as messages.
        /// </summary>
        public void RequestSurrenderAction(Guid playerId, Guid gameId)
        {
            var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
            GameData<TGame, TPlayer, TStatistics> data;
            if (!holder.Games.TryGetValue(gameId, out data))
            {
                Db.LogError("RequestSurrenderAction: game " + gameId + " is not known");
                return;
            }
            if (data.IsLocal)
                TryRequest(new ActionCommand(() => Assets.Scripts.Bridges.GameControllerBridge.Surrender((ddNet.Logic.BVB.Model.Game)(object)data.Data, playerId, (MessageManager)(object)this)));
            else
                TryRequest(new ActionCommand(() => MessageManager.GameHub.Surrender(new SurrenderSignal { GameId = gameId, PlayerId = playerId })));
        }

        /// <summary>
        /// Starts the app over from its first scene.
        /// </summary>
        public void RestartApp()
        {
            EmptyQueues();
            QueuedServerMessages.Clear();
            GameHolderBase<TGame, TPlayer, TStatistics>.Instance.CurrentGameGuid = Guid.Empty;
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Leaves the game on screen. It is never done by itself: EndGame empties the queues once
        /// the game is cleared.
        /// </summary>
        private class LeaveCommand : ICommand
        {
            private readonly bool toRunning;

            public LeaveCommand(bool toRunning)
            {
                this.toRunning = toRunning;
            }

            public Promises.Promise<Exception> Execute()
            {
                MainGameScreenManager.Instance.EndGame(toRunning);
                return new Promises.Deferred<Exception>().Promise();
            }
        }

        /// <summary>
        /// A queued step that runs an action and is done when it returns.
        /// </summary>
        private class ActionCommand : ICommand
        {
            private readonly Action action;

            public ActionCommand(Action action)
            {
                this.action = action;
            }

            public Promises.Promise<Exception> Execute()
            {
                var def = new Promises.Deferred<Exception>();
                try
                {
                    action();
                    def.Resolve();
                }
                catch (Exception ex)
                {
                    def.Reject(ex);
                }
                return def.Promise();
            }
        }
    }
}
