/*
 * Starts a player's turn. Execute wraps DoExecute in a deferred. DoExecute waits for
 * SetActiveLocalPlayer and then ResetInteraction, and then takes one of three branches. For an
 * AI-controlled seat, it refreshes the board panels, hands the turn to the selected AI on a
 * thread-pool thread and resolves at once. For a local human, it switches the player panel,
 * updates the HUD, shows the turn alert, starts interaction and may advance the tutorial before
 * resolving. Any other player only has interaction started.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Model;
using Model = ddNet.Logic.BVB.Model;
using Newtonsoft.Json;
using Promises;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class InteractionPlayerTurnCommand : ICommand
    {

        public InteractionPlayerTurnCommand(Guid playerId)
        {
            PlayerId = playerId;
        }

        private Guid PlayerId { get; set; }

        public Promise<Exception> Execute()
        {
            var result = new Deferred<Exception>();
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
            var player = game.Data.Players[PlayerId];
            EndTurnButton._.Deactivate();
            MapSelectionController._.Hide();

            // No silverlings used and both dice still available means nothing has been spent this
            // turn. Only then is LastStadium replaced with a Model.Game built from the current
            // data, so later calls in the same turn keep the first snapshot.
            if (!player.UsedSilverlings && player.DiceAvailable[0] && player.DiceAvailable[1])
            {
                MainGameScreenManager._.LastStadium = new Model.Game(game.Data);
            }


            MainGameScreenManager._.SetActiveLocalPlayer(game.Data.Players[PlayerId], true, false).Done(() =>
            {
                MainGameScreenManager._.ResetInteraction(PlayerId).Done(() =>
                {
                    // The key is chosen after SetActiveLocalPlayer has run: C2A_Choose when
                    // PlayerId matches the resulting ActivePlayer, C2A_Wait otherwise.
                    CallToActionController.Instance.SetCallToAction(PlayerId == MainGameScreenManager.Instance.ActivePlayer.Id ? "C2A_Choose" : "C2A_Wait");

                    // Operator precedence groups this as (local game and AI seat) or (AlwaysAI and
                    // local seat), so AlwaysAI also hands local humans to the AI.
                    if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId))
                    {
                        // Only this branch refreshes the depot, round, black tile, order marker
                        // and player panels directly from game.Data. The human branch goes through
                        // SwitchToPlayer and UpdateHUDInfos instead.
                        DepotsManager.Instance.UpdateData(game.Data);
                        RoundInfoManager.Instance.UpdateData(game.Data);
                        BlackTilesManager.Instance.UpdateData(game.Data);
                        PlayerOrderMarkersManager.Instance.UpdateData(game.Data);
                        PlayerInfoController.Instance.UpdatePlayers(game.Data.Players);
                        MainGameScreenManager.Instance.StartInteraction(PlayerId);

                        // The seat index in PlayerGuidsSorted selects which configured AI plays.
                        // It is computed before queueing and captured by the lambda.
                        int playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
                        // The AI reads game data afresh through GameHolder when the work item
                        // runs. Its exceptions are only logged and never reach the deferred.
                        System.Threading.ThreadPool.QueueUserWorkItem(o =>
                        {
                            try
                            {
                                AIHolder.Instance.SelectedAI(playernumber).AI.DoPlayerTurn(GameHolder.Instance.GetCurrentGameData().Data,
                                    MessageManager.Instance, PlayerId);
                            }
                            catch (Exception ex)
                            {
                                Db.LogException(ex.Message, ex);
                            }
                        });

                        // Resolves without waiting for the queued AI work.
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
                                    // The alert receives the seat index and the same nothing-spent
                                    // test, now re-evaluated on the player object read at the
                                    // start.
                                    TurnAllertController.Instance.Show(game.Data.PlayerGuidsSorted.IndexOf(PlayerId),
                                        (!player.UsedSilverlings && player.DiceAvailable[0] && player.DiceAvailable[1])).Done(() =>
                                        {

                                            MainGameScreenManager.Instance.StartInteraction(PlayerId);
                                            InteractionScreenManager.Instance.SetupBonusAction(InteractionScreenManager.BonusAction.None);

                                            // Advances only at fixed pairs: tutorial 0 at steps 5,
                                            // 11, 20 or 22; tutorial 1 at steps 1 or 12; tutorial
                                            // 2 at step 1. For example, tutorial 1 at step 12
                                            // advances, while tutorial 1 at step 11 does not.
                                            if (MainGameScreenManager.Instance.Tutorial == 0 && ((MainGameScreenManager.Instance.TutorialStep == 5) || (MainGameScreenManager.Instance.TutorialStep == 11) || (MainGameScreenManager.Instance.TutorialStep == 20) || (MainGameScreenManager.Instance.TutorialStep == 22)))
                                            {
                                                MainGameScreenManager.Instance.AdvanceTutorial();
                                            }
                                            else if (MainGameScreenManager.Instance.Tutorial == 1 && ((MainGameScreenManager.Instance.TutorialStep == 1) || (MainGameScreenManager.Instance.TutorialStep == 12)))
                                            {
                                                MainGameScreenManager.Instance.AdvanceTutorial();
                                            }
                                            else if (MainGameScreenManager.Instance.Tutorial == 2 && (MainGameScreenManager.Instance.TutorialStep == 1))
                                            {
                                                MainGameScreenManager.Instance.AdvanceTutorial();
                                            }

                                            PlayerInfoController.Instance.ViewOtherPlayer = false;
                                            def.Resolve();
                                        });
                                });
                            });
                        }
                        else
                        {
                            // A seat that is neither AI-driven nor local gets StartInteraction but
                            // no panel switch, alert or tutorial step.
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
