/*
 * Opens the sell-goods bonus action for a player. Once SetActiveLocalPlayer and ResetInteraction
 * complete, an AI-controlled seat is handed DoSellGoodsFreely on a thread-pool thread and the
 * deferred resolves at once. A local human gets the player panel and HUD refreshed, then the
 * interaction screen is set to SellGoods, the sale is initialised and the building tile is marked
 * on the map before resolving. Any other player only has interaction started.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Model;
using Newtonsoft.Json;
using Promises;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class InteractionSellGoodsFreelyCommand : ICommand
    {

        public InteractionSellGoodsFreelyCommand(Guid playerId, int buildingTile)
        {
            PlayerId = playerId;
            BuildingTile = buildingTile;
        }

        private Guid PlayerId { get; set; }
        /// <summary>
        /// Used only on the human path, to place the map marker; the AI call does not receive it.
        /// </summary>
        private int BuildingTile { get; set; }

        public Promises.Promise<Exception> Execute()
        {
            Deferred<Exception> result = new Deferred<Exception>();
            try
            {
                DoExecute(result);
            }
            catch (Exception ex)
            {
                // Only exceptions that propagate out of DoExecute during this call reject the
                // promise.
                result.Reject(ex);
            }

            return result.Promise();
        }

        private void DoExecute(Deferred<Exception> def)
        {
            var game = GameHolder.Instance.GetCurrentGameData();
            MainGameScreenManager._.SetActiveLocalPlayer(game.Data.Players[PlayerId], true, false).Done(() =>
            {
                MainGameScreenManager._.ResetInteraction(PlayerId).Done(() =>
                {
                    // Grouped as (local game and AI seat) or (AlwaysAI and local seat), because &&
                    // binds tighter than ||.
                    if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId))
                    {
                        int playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
                        System.Threading.ThreadPool.QueueUserWorkItem(o =>
                        {
                            try
                            {
                                // Reads the game data afresh when the work item runs. Errors are
                                // logged only and never reject the already resolved deferred.
                                AIHolder.Instance.SelectedAI(playernumber).AI.DoSellGoodsFreely(GameHolder.Instance.GetCurrentGameData().Data,
                                    MessageManager.Instance, PlayerId);
                            }
                            catch (Exception ex)
                            {
                                Db.LogException(ex.Message, ex);
                            }
                        });

                        // Interaction starts immediately, without waiting for the AI.
                        MainGameScreenManager.Instance.StartInteraction(PlayerId);
                        def.Resolve();
                    }
                    else
                    {
                        if (game.LocalPlayers.Contains(PlayerId))
                        {
                            PlayerInfoController.Instance.SwitchToPlayer(PlayerId, game.Data, false).Done(() =>
                            {
                                MainGameScreenManager._.UpdateHUDInfos(false).Done(() =>
                                {
                                    MainGameScreenManager.Instance.StartInteraction(PlayerId);

                                    // Runs after StartInteraction and before InitSellGoods and the
                                    // marker, all within the HUD update callback.
                                    InteractionScreenManager.Instance.SetupBonusAction(InteractionScreenManager.BonusAction.SellGoods);
                                    MainGameScreenManager.Instance.InitSellGoods(-1);
                                    MapGenerator.Instance.ShowMapmarker(BuildingTile);

                                    def.Resolve();
                                });
                            });
                        }
                        else
                        {
                            // A player who is neither AI-driven nor local only has interaction
                            // started.
                            MainGameScreenManager.Instance.StartInteraction(PlayerId);
                            def.Resolve();
                        }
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
