/*
 * Animates a player taking a worker. After the view switches to the player, the chosen die is used
 * and the take-worker action indicator plays. No board step follows, unlike the tile and goods
 * commands, so the promise resolves right after the indicator finishes; a throw during setup
 * rejects it.
 */
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayTakeWorkerCommand : ICommand
    {
        public DisplayTakeWorkerCommand(Guid playerId, int dieIndex)
        {
            PlayerId = playerId;
            DieIndex = dieIndex;
        }

        Guid PlayerId { get; set; }
        int DieIndex { get; set; }

        public Promises.Promise<Exception> Execute()
        {
            var def = new Promises.Deferred<Exception>();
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

        private void DoExecute(Promises.Deferred<Exception> def)
        {
            Game currentGame = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
            PlayerInfoController._.SwitchToPlayer(PlayerId, currentGame).Done(delegate
                 {
                     // UseDice runs only once the switch has finished, and the indicator only once
                     // the die has been used.
                     Player3DSpaceDataManager._.UseDice(DieIndex).Done(delegate
                                            {
                                                ActionIndicationController._.PlayAction(InteractionState.TakeWorker).Done(delegate
                                                                      {
                                                                          def.Resolve();
                                                                      });
                                            });
                 });
        }


        public string MessageAsString()
        {
            return string.Empty;
        }
    }
} 
