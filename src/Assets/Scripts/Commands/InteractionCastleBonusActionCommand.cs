/*
 * Prepares the castle bonus action for one player and decides who performs it. Execute runs
 * DoExecute inside a try block, so only synchronous failures reject the promise. DoExecute makes
 * the player the active local player, resets interaction and then branches. An AI-driven player
 * has the AI queued on the thread pool. A local human player gets the HUD switched, the castle
 * bonus action set up and a marker on the building tile. Any other player only has interaction
 * started.
 */
using _DDNetLibs;
using ddNet.CoreModel;
using ddNet.Logic.BVB;
using Promises;
using System;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class InteractionCastleBonusActionCommand : ICommand
    {
        public InteractionCastleBonusActionCommand(Guid playerId, int buildingTile)
        {
            this.PlayerId = playerId;
            this.BuildingTile = buildingTile;
        }

        private void DoExecute(Deferred<Exception> def)
        {
            var game = GameHolder.Instance.GetCurrentGameData();
            MainGameScreenManager._.SetActiveLocalPlayer(game.Data.Players[this.PlayerId], true, false).Done(() =>
            {
                MainGameScreenManager._.ResetInteraction(this.PlayerId).Done(() =>
                {
                    // The call-to-action text depends on whether this player is the active player
                    // after the switch above.
                    CallToActionController._.SetCallToAction(this.PlayerId == MainGameScreenManager._.ActivePlayer.Id ? "C2A_Free" : "C2A_Wait");

                    // A player counts as AI-driven when the game is local and lists it among the
                    // AI players, or when the always-AI setting is on and it is a local player.
                    if ((game.IsLocal && game.AiPlayers.Contains(this.PlayerId)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(this.PlayerId)))
                    {
                        //Execute ai
                        var playernumber = game.Data.PlayerGuidsSorted.IndexOf(this.PlayerId);
                        // The AI runs off the main thread and its exceptions are only logged. The
                        // promise resolves right after queuing, without waiting for the AI to
                        // finish.
                        System.Threading.ThreadPool.QueueUserWorkItem(o =>
                        {
                            try
                            {
                                AIHolder.Instance.SelectedAI(playernumber).AI.DoCastleBonusAction(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, this.PlayerId);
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
                                InteractionScreenManager._.SetupBonusAction(InteractionScreenManager.BonusAction.Castle);
                                MapGenerator._.ShowMapmarker(this.BuildingTile);
                                MainGameScreenManager._.StartInteraction(this.PlayerId);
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

        private Guid PlayerId { get; set; }

        private int BuildingTile { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                this.DoExecute(def);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }
    }
}
