/*
 * Sets up the end-of-turn interaction for one player. If map selection is active and the player is
 * not local, the promise resolves at once and nothing else happens. Otherwise interaction is
 * reset, the end-turn flag is raised and one of four branches runs. An AI-driven player has the
 * AI's end turn queued on the thread pool. A local player during map selection gets the confirm
 * prompt and the end-turn button. Another local player has the HUD switched first. Any other
 * player only has interaction started.
 */
using _DDNetLibs;
using ddNet.CoreModel;
using ddNet.Logic.BVB;
using Promises;
using System;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class InteractionEndTurnCommand : ICommand
    {
        public InteractionEndTurnCommand(Guid playerId)
        {
            this.PlayerId = playerId;
        }

        private Guid PlayerId { get; set; }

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

        private void DoExecute(Deferred<Exception> def)
        {
            var game = GameHolder.Instance.GetCurrentGameData();

            // This early exit skips ResetInteraction and leaves the end-turn flag untouched.
            if (MapSelectionController._.Active && !game.LocalPlayers.Contains(this.PlayerId))
            {
                def.Resolve();
                return;
            }

            MainGameScreenManager._.ResetInteraction(this.PlayerId).Done(() =>
            {
                // The end-turn flag is raised here for every branch, and raised again in three
                // branches after StartInteraction runs.
                MainGameScreenManager._.EndTurn = true;
                if ((game.IsLocal && game.AiPlayers.Contains(this.PlayerId)) || (AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(this.PlayerId)))
                {
                    //Execute ai
                    var playernumber = game.Data.PlayerGuidsSorted.IndexOf(this.PlayerId);
                    // AI exceptions are only logged, and the promise resolves after queuing
                    // without waiting for the AI.
                    System.Threading.ThreadPool.QueueUserWorkItem(o =>
                    {
                        try
                        {
                            AIHolder.Instance.SelectedAI(playernumber).AI.DoEndTurn(GameHolder.Instance.GetCurrentGameData().Data, MessageManager.Instance, this.PlayerId);
                        }
                        catch (Exception e)
                        {
                            Db.LogException(e.Message, e);
                        }
                    });
                    MainGameScreenManager._.StartInteraction(this.PlayerId);
                    def.Resolve();
                }
                else if (MapSelectionController._.Active && game.LocalPlayers.Contains(this.PlayerId))
                {
                    CallToActionController._.SetCallToAction("C2A_Confirm");
                    EndTurnButton._.Activate(this.PlayerId);
                    MainGameScreenManager._.StartInteraction(this.PlayerId);
                    MainGameScreenManager._.EndTurn = true;
                    def.Resolve();
                }
                else if (game.LocalPlayers.Contains(this.PlayerId))
                {
                    PlayerInfoController._.SwitchToPlayer(this.PlayerId, game.Data, false).Done(() =>
                    {
                        MainGameScreenManager._.UpdateHUDInfos(false).Done(() =>
                        {
                            CallToActionController._.SetCallToAction("C2A_Confirm");
                            InteractionScreenManager._.SetupBonusAction(InteractionScreenManager.BonusAction.None);
                            MainGameScreenManager._.StartInteraction(this.PlayerId);
                            MainGameScreenManager._.EndTurn = true;
                            // In tutorial 0, steps 15, 18 and 25 advance the tutorial instead of
                            // activating the end-turn button. At any other step, or in another
                            // tutorial, the button is activated for the player.
                            if (MainGameScreenManager._.Tutorial == 0 && (MainGameScreenManager._.TutorialStep == 15 || MainGameScreenManager._.TutorialStep == 18 || MainGameScreenManager._.TutorialStep == 25))
                                MainGameScreenManager._.AdvanceTutorial();
                            else
                                EndTurnButton._.Activate(this.PlayerId);
                            def.Resolve();
                        });
                    });
                }
                else
                {
                    MainGameScreenManager._.StartInteraction(this.PlayerId);
                    MainGameScreenManager._.EndTurn = true;
                    def.Resolve();
                }
            });
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
