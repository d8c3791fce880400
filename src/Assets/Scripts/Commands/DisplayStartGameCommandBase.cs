/*
 * Starts a brand-new game and opens its screen. DoExecute asks the subclass for the game data and
 * records the AI and local players. It writes each AI seat's selected level into the game state
 * and supplies network data when none is present. It then stores the entry under the given id,
 * makes it current, and starts the AIs before the screen switches. Once the game screen is ready,
 * it plays the opening transition, queues the ready-to-play step, and resolves right away.
 */
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.MatchMaking;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Creates a new game, makes it the game on screen and opens the game screen; the game itself
    /// is started by the ready-to-play command queued after it.
    /// </summary>
    public abstract class DisplayStartGameCommandBase<TGame, TPlayer, TStatistics> : ICommand
        where TGame : IBaseGame<TGame, TPlayer, TStatistics>
        where TPlayer : IBasePlayer<TPlayer, TStatistics>
        where TStatistics : IGameStatistics
    {
        protected bool local;
        protected GameType gameType;
        protected Guid[] aiplayers;
        /// <summary>
        /// These players' Guids are appended to LocalPlayers unchanged.
        /// </summary>
        protected Guid[] localplayers;
        protected Guid gameId;
        /// <summary>
        /// Stored here but not read in this base class.
        /// </summary>
        protected int turntimeminutes;
        protected IAdditionalGameData additionalGameData;

        protected List<PlayerIdNamePic> PlayerIdNamePics { get; set; }

        protected DisplayStartGameCommandBase(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> playerIdNamePics, Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData)
        {
            this.local = local;
            this.gameType = gameType;
            this.aiplayers = aiplayers;
            this.PlayerIdNamePics = playerIdNamePics;
            this.localplayers = localplayers;
            this.gameId = gameid;
            this.turntimeminutes = turntimeminutes;
            this.additionalGameData = additionalGameData;
        }

        /// <summary>
        /// The returned entry must already have Data set, since DoExecute reads its players and
        /// MetaGameInfos right after this call.
        /// </summary>
        protected abstract GameData<TGame, TPlayer, TStatistics> CreateGameData();

        /// <summary>
        /// Called after the entry is stored and made current, so a subclass can look up the game by
        /// this id.
        /// </summary>
        protected abstract void InitAIs(Guid gameID);

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }

        private void DoExecute(Deferred<Exception> def)
        {
            var gameData = CreateGameData();
            // AddRange appends, so the entry's own list must not already contain these players or
            // they appear twice.
            gameData.AiPlayers.AddRange(aiplayers);
            // The game's state names the AI of each computer seat, so that a saved game keeps it.
            foreach (var ai in aiplayers)
                gameData.Data.MetaGameInfos.AiLevels[ai] = AIHolder.Instance.SelectedAIIndex[gameData.Data.PlayerGuidsSorted.IndexOf(ai)];
            // Local players are recorded after the AI levels. Neither list affects the other.
            gameData.LocalPlayers.AddRange(localplayers);
            // A game that already has network data keeps it, and the additionalGameData passed to
            // the constructor is then ignored.
            if (gameData.Data.NetworkGameInfos == null)
                gameData.Data.NetworkGameInfos = new NetworkGameInfos { AdditionalGameData = additionalGameData };

            var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
            // Assigning by index replaces any entry already held under this id, unlike the reload
            // path, which keeps existing entries.
            holder.Games[gameId] = gameData;
            holder.CurrentGameGuid = gameId;
            InitAIs(gameId);

            // The menu makes room for the game screen.
            MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.gameObject.SetActive(false);
            MainGameScreenManager.Instance.gameObject.SetActive(true);
            MainGameScreenManager.Instance.Tutorial = -1;
            // Passes false where the reload commands pass true.
            MainGameScreenManager.Instance.InitGameScreen(false, false, gameId).Done(() =>
            {
                zfTransitionQueueManager.Instance.Play("PlayStart");
                MessageManager.Instance.DisplayReadyToPlay(gameId);
                // Resolves right after queuing ready-to-play and does not wait for the game to
                // start. A screen that never finishes initialising leaves the promise pending.
                def.Resolve();
            });
        }
    }
}
