/*
 * Rebuilds a server game by replaying its turns, then shows it. Execute asks the game hub for
 * every game as turn steps and picks the entry with this game's id from the running, unarchived
 * ended and AI-seat lists. If an entry is found, Rebuild creates a new game from its setup data,
 * starts it, and feeds each step to the subclass in order. It then copies the server's timers onto
 * it. Show then registers the result through the shared HoldAsCurrent, opens the screen, starts
 * the AIs and the subclass animations, and finally lets the subclass display either the end or the
 * continuing game.
 */
using System;
using System.Linq;
using Assets._DDNetSharedScripts.MessageManagerNamespace;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.Logic.Base.ddNetMessaging;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Puts a game sent by the server on screen. The game is created anew from its setup data and
    /// started, then the server's moves of it are applied in order; the result is shown and play
    /// goes on from there.
    /// </summary>
    public abstract class DisplayReloadGameV2CommandBase<TGame, TPlayer, TStatistics> : ICommand
        where TGame : IBaseGame<TGame, TPlayer, TStatistics>
        where TPlayer : IBasePlayer<TPlayer, TStatistics>
        where TStatistics : IGameStatistics
    {
        protected TGame game;
        protected bool isLocal;
        /// <summary>
        /// Nothing in this base class sets or reads it; subclasses provide and use it.
        /// </summary>
        protected ReloadMessageManagerBase<TGame> ReloadMessageManager;

        protected DisplayReloadGameV2CommandBase(TGame game, bool isLocal)
        {
            this.game = game;
            this.isLocal = isLocal;
        }

        /// <summary>
        /// Called once per server turn step, in the order the server sent them, against the game
        /// that Rebuild just started.
        /// </summary>
        protected abstract void HandleReloadMessageManagerMessage(ddNetMessageBase action);

        /// <summary>
        /// Receives the server game after NetworkGameInfos has been filled in, so the setup data is
        /// there to read.
        /// </summary>
        protected abstract TGame CreateGameFromAddtionalData(TGame game);

        protected abstract void StartGame(TGame game);

        protected abstract void AdditonalSetup();

        protected abstract Promise AdditionalStartGameAnimations();

        protected abstract void InitAI(int index);

        protected abstract void DisplayReloadedGame();

        protected abstract void DisplayEndGame();

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // Captured before the request because Rebuild replaces the game field with the
                // rebuilt game. The server's copy is still needed to look up the id and to read
                // its timers.
                var serverGame = game;
                MessageManager.GameHub.MyGamesAsTurnSteps(new EmptySignal()).Done(reply =>
                {
                    try
                    {
                        // Searches the three lists in turn and takes the first game whose id
                        // matches. If none matches, the game is shown exactly as the server sent
                        // it, without a rebuild.
                        var steps = reply.Games.Concat(reply.UnarchivedEndedGames).Concat(reply.GamesWithPlayerIsAi).FirstOrDefault(g => g.GameId == serverGame.Id);
                        if (steps != null)
                            Rebuild(serverGame, steps);
                        Show(def);
                    }
                    catch (Exception ex)
                    {
                        // Also catches exceptions from Rebuild and from the synchronous part of
                        // Show, so that a failed replay rejects the command.
                        def.Reject(ex);
                    }
                }).Fail(() => def.Reject());
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }

        private void Rebuild(TGame serverGame, GameAsTurnSteps steps)
        {
            // When the server game lacks network data, it gets network data built from the
            // turn-step reply's setup data. Otherwise the existing data is kept unchanged.
            if (serverGame.NetworkGameInfos == null)
                serverGame.NetworkGameInfos = new NetworkGameInfos { AdditionalGameData = steps.AdditionalGameData };
            game = CreateGameFromAddtionalData(serverGame);
            StartGame(game);
            // The steps are handled in the order they were received; each one changes the state
            // that the next one starts from.
            foreach (var action in steps.TurnSteps)
                HandleReloadMessageManagerMessage(action);
            // Due times and turn quotas come from the server's copy, not from the replay. They are
            // skipped if the server sent no MetaGameInfos.
            if (serverGame.MetaGameInfos != null)
            {
                game.MetaGameInfos.PlayerDueTimes = serverGame.MetaGameInfos.PlayerDueTimes;
                game.MetaGameInfos.PlayerTurnTimeQuotas = serverGame.MetaGameInfos.PlayerTurnTimeQuotas;
                game.MetaGameInfos.NextTurnDueTime = serverGame.MetaGameInfos.NextTurnDueTime;
            }
            // Keeps any network data the rebuilt game already has, and otherwise gives it the
            // server game's data.
            if (game.NetworkGameInfos == null)
                game.NetworkGameInfos = serverGame.NetworkGameInfos;
        }

        private void Show(Deferred<Exception> def)
        {
            // Registers the rebuilt game, or the server game if no rebuild happened, as current,
            // which keeps any entry already held for that id.
            var data = DisplayReloadGameCommandBase<TGame, TPlayer, TStatistics>.HoldAsCurrent(game, isLocal);

            AdditonalSetup();
            MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.gameObject.SetActive(false);
            MainGameScreenManager.Instance.gameObject.SetActive(true);
            MainGameScreenManager.Instance.Tutorial = -1;
            MainGameScreenManager.Instance.InitGameScreen(true, false, game.Id).Done(() =>
            {
                // Seats are again passed by their position in PlayerGuidsSorted, as HoldAsCurrent
                // does.
                foreach (var ai in data.AiPlayers)
                    InitAI(game.PlayerGuidsSorted.IndexOf(ai));
                zfTransitionQueueManager.Instance.Play("PlayStart");
                AdditionalStartGameAnimations().Done(() =>
                {
                    // This try covers the final step inside the callback, which the outer catches
                    // in Execute cannot reach.
                    try
                    {
                        MainGameScreenManager.Instance.Reloading = false;
                        if (game.MetaGameInfos.GameEnded)
                            DisplayEndGame();
                        else
                            DisplayReloadedGame();
                        def.Resolve();
                    }
                    catch (Exception ex)
                    {
                        def.Reject(ex);
                    }
                }).Fail(() => def.Reject());
            });
        }
    }
}
