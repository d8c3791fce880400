/*
 * Passes a player's integer choice to GameLogicController.RequestCompleteInteger for the current
 * game, together with the message manager. The returned promise resolves once that call returns;
 * an exception from the call rejects it instead.
 */
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayRequestCompleteIntegerCommand : ICommand
    {
        public DisplayRequestCompleteIntegerCommand(Guid playerId, int integer)
        {
            PlayerId = playerId;
            Integer = integer;
        }

        Guid PlayerId { get; set; }

        int Integer { get; set; }

        public Promises.Promise<Exception> Execute()
        {
            var def = new Promises.Deferred<Exception>();
            try
            {
                GameLogicController.RequestCompleteInteger(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, PlayerId, MessageManager.Instance, Integer);

                // Resolution comes right after the call returns, without waiting on anything the
                // call may start.
                def.Resolve();
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }


        public string MessageAsString()
        {
            return string.Empty;
        }
    }
} 
