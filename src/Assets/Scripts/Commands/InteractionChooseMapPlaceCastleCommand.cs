/*
 * Starts the map choice and castle placement step for one player. Before any promise chain runs,
 * it deactivates the end-turn button and stores a game state built from the current data. It then
 * makes the player the active local player and resets interaction. After that it either queues the
 * AI on the thread pool or opens map selection for that player.
 */
using _DDNetLibs;
using ddNet.CoreModel;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class InteractionChooseMapPlaceCastleCommand : ICommand
    {
        public InteractionChooseMapPlaceCastleCommand(Guid playerId, int optionalboardid)
        {
            this.PlayerId = playerId;
            this.Optionalboardid = optionalboardid;
        }

        private void DoExecute(Deferred<Exception> def)
        {
            var game = GameHolder.Instance.GetCurrentGameData();
            EndTurnButton._.Deactivate();

            // A new Game is constructed from the current data and kept as the last stadium before
            // the interaction changes anything.
            MainGameScreenManager._.LastStadium = new ddNet.Logic.BVB.Model.Game(game.Data);

            MainGameScreenManager._.SetActiveLocalPlayer(game.Data.Players[this.PlayerId], false, false).Done(() =>
            {
                MainGameScreenManager._.ResetInteraction(this.PlayerId).Done(() =>
                {
                    if ((game.IsLocal && game.AiPlayers.Contains(this.PlayerId)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(this.PlayerId)))
                    {
                        //Execute ai
                        var playernumber = game.Data.PlayerGuidsSorted.IndexOf(this.PlayerId);
                        // The lambda captures the game data read at the start of DoExecute, and AI
                        // exceptions are only logged. The promise resolves without waiting for the
                        // AI.
                        System.Threading.ThreadPool.QueueUserWorkItem(o =>
                        {
                            try
                            {
                                AIHolder.Instance.SelectedAI(playernumber).AI.DoChooseMapPlaceCastle(game.Data, MessageManager.Instance, this.PlayerId, Optionalboardid);
                            }
                            catch (Exception e)
                            {
                                Db.LogException(e.Message, e);
                            }
                        });
                        def.Resolve();
                    }
                    else
                    {
                        // The optional board id is set on the controller before Setup runs. Setup
                        // receives the player, the value 1 and that player's optional map id.
                        MapSelectionController._.OptionalBoardId = Optionalboardid;
                        MapSelectionController._.Setup(game.Data.Players[this.PlayerId], 1, game.Data.Players[this.PlayerId].OptionalMapID);

                        def.Resolve();
                    }
                });
            });
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        private Guid PlayerId { get; set; }

        private int Optionalboardid { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }
    }
}
