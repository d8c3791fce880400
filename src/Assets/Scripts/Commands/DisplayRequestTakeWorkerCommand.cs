/*
 * Turns a take-worker request into a command. Execute passes the current game data, the player id,
 * the message manager and the chosen die index to the game logic controller. It settles the
 * returned promise synchronously, rejecting it with any exception the call throws.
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
    public class DisplayRequestTakeWorkerCommand : ICommand
    {
        public DisplayRequestTakeWorkerCommand(Guid playerId, int dieIndex)
        {
            this.PlayerId = playerId;
            this.DieIndex = dieIndex;
        }

        private Guid PlayerId { get; set; }

        private int DieIndex { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.RequestTakeWorker(GameHolder.Instance.GetCurrentGameData().Data, this.PlayerId, MessageManager.Instance, this.DieIndex);
                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            // The caller receives a promise that is already resolved or rejected.
            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
