/*
 * Wraps a request for one player to end the turn as a command. Execute passes the current game
 * data, the player id and the message manager to the game logic controller in one synchronous
 * call. Any exception it throws becomes a rejected promise instead of escaping.
 */
using Assets.Scripts;
using Assets.Scripts.Commands;
using ddNet.CoreModel;
using ddNet.Logic.BVB;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using Promises;
using System;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayRequestEndTurnCommand : ICommand
    {
        public DisplayRequestEndTurnCommand(Guid playerId)
        {
            this.PlayerId = playerId;
        }

        private Guid PlayerId { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.RequestEndTurn(GameHolder.Instance.GetCurrentGameData().Data, this.PlayerId, MessageManager.Instance);
                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
