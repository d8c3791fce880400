/*
 * Reopens a game that is already fully in memory and hands play back to the rules. Execute creates
 * the deferred and runs DoExecute, which registers the game as the current one through
 * HoldAsCurrent, lets the subclass do its setup, swaps the menu for the game screen, and waits for
 * that screen to be ready. It then starts the AIs, plays the opening transition and the subclass's
 * animations. Only after that does it either show the end screen or restart the turn through the
 * game controller bridge. HoldAsCurrent is static and internal, and the V2 command reuses it.
 */
using System;
using ddNet.BaseLogic.BaseModel;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Puts a game whose whole state is at hand back on screen and lets the player whose turn it
    /// is act again.
    /// </summary>
    public abstract class DisplayReloadGameCommandBase<TGame, TPlayer, TStatistics> : ICommand
        where TGame : IBaseGame<TGame, TPlayer, TStatistics>
        where TPlayer : IBasePlayer<TPlayer, TStatistics>
        where TStatistics : IGameStatistics
    {
        /// <summary>
        /// The game to show. DoExecute reads it and never reassigns it.
        /// </summary>
        protected TGame game;
        /// <summary>
        /// Only a value of false lets HoldAsCurrent add the signed-in account as a local player.
        /// </summary>
        protected bool isLocal;

        protected DisplayReloadGameCommandBase(TGame game, bool isLocal)
        {
            this.game = game;
            this.isLocal = isLocal;
        }

        /// <summary>
        /// Runs after the game is registered and before the menu is hidden, so the subclass sees
        /// the game as current.
        /// </summary>
        protected abstract void AdditonalSetup();

        /// <summary>
        /// The returned promise gates the final step: until it resolves, Reloading stays set and
        /// play does not resume.
        /// </summary>
        protected abstract Promise AdditionalStartGameAnimations();

        /// <summary>
        /// The try only covers what DoExecute does synchronously; an exception inside the later
        /// Done callbacks is not caught here.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception ex)
            {
                // A synchronous failure still completes the command: the caller gets a rejected
                // promise carrying the exception instead of a throw.
                def.Reject(ex);
            }
            return def.Promise();
        }

        /// <summary>
        /// Holds the game as the one on screen; online, the signed-in player is its local seat. Each
        /// computer seat gets the AI that the game names for it.
        /// </summary>
        internal static GameData<TGame, TPlayer, TStatistics> HoldAsCurrent(TGame game, bool isLocal)
        {
            var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
            GameData<TGame, TPlayer, TStatistics> data;
            // An existing entry is reused, so the AiPlayers and LocalPlayers lists it holds
            // survive the reload and only Data is replaced.
            if (!holder.Games.TryGetValue(game.Id, out data))
            {
                data = new GameData<TGame, TPlayer, TStatistics> { IsLocal = isLocal };
                holder.Games[game.Id] = data;
            }
            data.Data = game;
            // Adds the account only while the list is empty, so repeated reloads never add it
            // twice.
            if (!isLocal && data.LocalPlayers.Count == 0 && game.Players.ContainsKey(AccountInformationHolder.Instance.Id))
                data.LocalPlayers.Add(AccountInformationHolder.Instance.Id);
            holder.CurrentGameGuid = game.Id;
            // AiLevels is keyed by player Guid, but SelectedAIIndex is indexed by seat, meaning
            // the player's position in PlayerGuidsSorted. For example, an AI at sorted position 2
            // sets SelectedAIIndex[2].
            foreach (var ai in game.MetaGameInfos.AiLevels)
                AIHolder.Instance.SelectedAIIndex[game.PlayerGuidsSorted.IndexOf(ai.Key)] = ai.Value;
            return data;
        }

        private void DoExecute(Deferred<Exception> def)
        {
            var data = HoldAsCurrent(game, isLocal);

            // The subclass hook runs before the screens switch, so its setup is in place when
            // InitGameScreen builds the view.
            AdditonalSetup();
            MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.gameObject.SetActive(false);
            MainGameScreenManager.Instance.gameObject.SetActive(true);
            MainGameScreenManager.Instance.Tutorial = -1;
            MainGameScreenManager.Instance.InitGameScreen(true, false, game.Id).Done(() =>
            {
                // Casting through object lets the generic TGame be converted to the BVB game type,
                // which the AI and bridge calls below need.
                var bvbGame = (ddNet.Logic.BVB.Model.Game)(object)game;
                foreach (var ai in data.AiPlayers)
                    AIHolder._.InitAI(bvbGame.PlayerGuidsSorted.IndexOf(ai), bvbGame, true);
                // With AlwaysAI set, InitAIs runs on top of the per-seat InitAI calls above.
                if (AIHolder._.AlwaysAI)
                    AIHolder._.InitAIs(bvbGame);
                zfTransitionQueueManager.Instance.Play("PlayStart");
                AdditionalStartGameAnimations().Done(() =>
                {
                    // Reloading is cleared before the end screen or the next turn starts, so both
                    // run as normal play.
                    MainGameScreenManager.Instance.Reloading = false;
                    if (bvbGame.MetaGameInfos.GameEnded)
                        MainGameScreenManager.Instance.DisplayEndGame();
                    else
                        Assets.Scripts.Bridges.GameControllerBridge.StartGame(bvbGame, MessageManager.Instance);
                    // Resolves only once the game has been handed on. A failed animation promise
                    // rejects without an exception.
                    def.Resolve();
                }).Fail(() => def.Reject());
            });
        }
    }
}
