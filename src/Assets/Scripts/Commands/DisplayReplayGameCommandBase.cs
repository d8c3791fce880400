using System;
using ddNet.BaseLogic.BaseModel;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Watches a finished game again: the game is created from the replay's setup and started on
    /// screen, then its moves are played one by one (see ReplayManager: play, pause, step), each
    /// after the displays of the one before.
    /// </summary>
    public abstract class DisplayReplayGameCommandBase<TGame, TPlayer, TStatistics> : ICommand
        where TGame : IBaseGame<TGame, TPlayer, TStatistics>
        where TPlayer : IBasePlayer<TPlayer, TStatistics>
        where TStatistics : IGameStatistics
    {
        /// <summary>
        /// The replay on screen, if any.
        /// </summary>
        public static DisplayReplayGameCommandBase<TGame, TPlayer, TStatistics> Current { get; private set; }

        protected GameReplayData data;
        private ReloadMessageManager moves;

        protected DisplayReplayGameCommandBase(GameReplayData data)
        {
            this.data = data;
        }

        protected abstract GameData<TGame, TPlayer, TStatistics> CreateGameData();

        protected abstract Promise AdditionalStartGameAnimations();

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
            var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
            holder.Games[gameData.Data.Id] = gameData;
            holder.CurrentGameGuid = gameData.Data.Id;
            var game = (ddNet.Logic.BVB.Model.Game)(object)gameData.Data;
            moves = new ReloadMessageManager { Game = game, Target = MessageManager.Instance };
            Current = this;

            MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.gameObject.SetActive(false);
            MainGameScreenManager.Instance.gameObject.SetActive(true);
            MainGameScreenManager.Instance.Tutorial = -1;
            MainGameScreenManager.Instance.InitGameScreen(false, false, gameData.Data.Id).Done(() =>
            {
                zfTransitionQueueManager.Instance.Play("PlayStart");
                AdditionalStartGameAnimations().Done(() =>
                {
                    var replay = ReplayManager.Instance;
                    replay.ActionIndex = 0;
                    replay.Playing = true;
                    replay.ToggleControls(true);
                    Assets.Scripts.Bridges.GameControllerBridge.StartGame(game, MessageManager.Instance);
                    MessageManager.Instance.InteractionAdvanceReplay();
                    def.Resolve();
                }).Fail(() => def.Reject());
            });
        }

        /// <summary>
        /// Plays the next move; while playing, the move after it follows once this one is shown.
        /// </summary>
        public void AdvanceReplay()
        {
            if (Current != this)
                return;
            var replay = ReplayManager.Instance;
            if (replay.ActionIndex >= data.TurnSteps.Count)
            {
                replay.Playing = false;
                replay.ToggleControls(false);
                return;
            }
            var move = data.TurnSteps[replay.ActionIndex];
            replay.ActionIndex++;
            moves.HandleMessage(move);
            if (replay.Playing)
                MessageManager.Instance.InteractionAdvanceReplay();
        }

        /// <summary>
        /// The replay leaves the screen.
        /// </summary>
        public void Stop()
        {
            if (Current == this)
                Current = null;
            ReplayManager.Instance.ToggleControls(false);
        }
    }
}
