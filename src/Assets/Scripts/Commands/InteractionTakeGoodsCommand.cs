/*
 * Opens the take-goods bonus action for a player, optionally limited to one depot. After
 * SetActiveLocalPlayer and ResetInteraction complete, an AI-controlled seat gets DoTakeGoods on a
 * thread-pool thread with Limited and Previousdepot, and the deferred resolves immediately. A
 * local human gets the player panel and HUD refreshed and the interaction screen set to TakeGoods.
 * After a short delay, goods taking is initialised and the tutorial may advance; only then does
 * the command resolve. Any other player only has interaction started.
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
    public class InteractionTakeGoodsCommand : ICommand
    {

        public InteractionTakeGoodsCommand(Guid playerId, bool limited, int previousdepot)
        {
            PlayerId = playerId;
            Limited = limited;
            Previousdepot = previousdepot;
        }

        private Guid PlayerId { get; set; }
        private bool Limited { get; set; }
        /// <summary>
        /// On the human path this is applied only when Limited is true; the AI receives both values
        /// unchanged.
        /// </summary>
        private int Previousdepot { get; set; }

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
                    // Grouped as (local game and AI seat) or (AlwaysAI and local seat).
                    if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId))
                    {
                        int playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
                        System.Threading.ThreadPool.QueueUserWorkItem(o =>
                        {
                            try
                            {
                                // Fresh game data is read when the work item runs. Exceptions are
                                // only logged.
                                AIHolder.Instance.SelectedAI(playernumber).AI.DoTakeGoods(GameHolder.Instance.GetCurrentGameData().Data,
                                    MessageManager.Instance, PlayerId, Limited, Previousdepot);
                            }
                            catch (Exception ex)
                            {
                                Db.LogException(ex.Message, ex);
                            }
                        });

                        // The deferred resolves without waiting for the AI's choice.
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

                                    InteractionScreenManager.Instance.SetupBonusAction(InteractionScreenManager.BonusAction.TakeGoods);
                                    // When Limited is false, LimitedDepot is not touched here, so
                                    // it keeps whatever value the interaction screen already held.
                                    if (Limited)
                                    {
                                        InteractionScreenManager.Instance.LimitedDepot = Previousdepot;
                                    }

                                    // InitTakeGoods and the tutorial check run after a 0.25 delay.
                                    // The deferred resolves only inside this callback, so the
                                    // command stays unfinished until the delayed step has run.
                                    Run.After(0.25f, () =>
                                    {
                                        MainGameScreenManager.Instance.InitTakeGoods(0);
                                        // Only tutorial 1 at step 11 advances here; any other
                                        // tutorial or step is left as is.
                                        if (MainGameScreenManager.Instance.Tutorial == 1 && MainGameScreenManager.Instance.TutorialStep == 11)
                                        {
                                            MainGameScreenManager.Instance.AdvanceTutorial();
                                        }
                                        def.Resolve();
                                    });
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
