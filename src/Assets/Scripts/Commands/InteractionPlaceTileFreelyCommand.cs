/*
 * Starts the bonus action of placing a tile freely for one player. Execute calls DoExecute in a
 * try block, so only synchronous failures reject the promise. DoExecute makes the player the
 * active local player and resets interaction. It then queues the AI on the thread pool, or sets up
 * tile placement with a marker on the building tile for a local human player, or just starts
 * interaction for anyone else. Each branch resolves the promise at its end.
 */
using _DDNetLibs;
using ddNet.CoreModel;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class InteractionPlaceTileFreelyCommand : ICommand
    {
        public InteractionPlaceTileFreelyCommand(Guid playerId, int buildingTile)
        {
            this.PlayerId = playerId;
            this.BuildingTile = buildingTile;
        }

        private Guid PlayerId { get; set; }

        private int BuildingTile { get; set; }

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

        private void DoExecute(Deferred<Exception> def)
        {
            var game = GameHolder.Instance.GetCurrentGameData();

            MainGameScreenManager._.SetActiveLocalPlayer(game.Data.Players[this.PlayerId], true, false).Done(() =>
            {
                MainGameScreenManager._.ResetInteraction(this.PlayerId).Done(() =>
                {
                    // This is the same AI test as in the other interaction commands: a local game
                    // that lists the player as AI, or the always-AI setting with a local player.
                    if ((game.IsLocal && game.AiPlayers.Contains(this.PlayerId)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(this.PlayerId)))
                    {
                        //Execute ai
                        var playernumber = game.Data.PlayerGuidsSorted.IndexOf(this.PlayerId);
                        // The AI reads the game data afresh on its worker thread, and its
                        // exceptions are only logged. The promise resolves right after queuing.
                        System.Threading.ThreadPool.QueueUserWorkItem(o =>
                        {
                            try
                            {
                                AIHolder.Instance.SelectedAI(playernumber).AI.DoPlaceTileFreely(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, this.PlayerId);
                            }
                            catch (Exception e)
                            {
                                Db.LogException(e.Message, e);
                            }
                        });
                        MainGameScreenManager._.StartInteraction(this.PlayerId);
                        def.Resolve();
                    }
                    else if (game.LocalPlayers.Contains(this.PlayerId))
                    {
                        PlayerInfoController._.SwitchToPlayer(this.PlayerId, game.Data, false).Done(() =>
                        {
                            MainGameScreenManager._.UpdateHUDInfos(false).Done(() =>
                            {
                                // Here StartInteraction runs before the bonus action setup and
                                // InitPlaceTile. All of this waits until the player switch and the
                                // HUD update have completed.
                                MainGameScreenManager._.StartInteraction(this.PlayerId);
                                InteractionScreenManager._.SetupBonusAction(InteractionScreenManager.BonusAction.PlaceTile);
                                MainGameScreenManager._.InitPlaceTile();
                                MapGenerator._.ShowMapmarker(this.BuildingTile);
                                def.Resolve();
                            });
                        });
                    }
                    else
                    {
                        MainGameScreenManager._.StartInteraction(this.PlayerId);
                        def.Resolve();
                    }
                });
            });
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
