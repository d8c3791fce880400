/*
 * Hands a player the choice of how many goods to ignore. After SetActiveLocalPlayer and
 * ResetInteraction complete, an AI-controlled seat gets the decision on a thread-pool thread with
 * DepotIndex and AmountToIgnore, and the deferred resolves without waiting for it. A local human
 * gets the player panel and HUD updated before the interaction screen receives the amount. Any
 * other player only has interaction started.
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
    public class InteractionSelectGoodsToIgnoreCommand : ICommand
    {

        public InteractionSelectGoodsToIgnoreCommand(Guid playerId, int depotIndex, int amountToIgnore)
        {
            PlayerId = playerId;
            DepotIndex = depotIndex;
            AmountToIgnore = amountToIgnore;
        }

        private Guid PlayerId { get; set; }
        private int DepotIndex { get; set; }
        private int AmountToIgnore { get; set; }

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
                        // The seat's index in PlayerGuidsSorted selects the configured AI.
                        int playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
                        System.Threading.ThreadPool.QueueUserWorkItem(o =>
                        {
                            try
                            {
                                // Game data is fetched again when the work item runs. Exceptions
                                // are only logged, so a failing AI leaves the deferred already
                                // resolved.
                                AIHolder.Instance.SelectedAI(playernumber).AI.DoSelectGoodsToIgnore(GameHolder.Instance.GetCurrentGameData().Data,
                                    MessageManager.Instance, PlayerId, DepotIndex, AmountToIgnore);
                            }
                            catch (Exception ex)
                            {
                                Db.LogException(ex.Message, ex);
                            }
                        });

                        // Interaction starts right after queueing, possibly before the AI has
                        // acted.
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
                                    // Logs the amount for each human prompt.
                                    Db.Log("INT IGNORE GOODS: " + AmountToIgnore);
                                    MainGameScreenManager.Instance.StartInteraction(PlayerId);
                                    // DepotIndex is not used on this path; only the amount reaches
                                    // the interaction screen.
                                    InteractionScreenManager.Instance.IgnoreGoods(AmountToIgnore);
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
