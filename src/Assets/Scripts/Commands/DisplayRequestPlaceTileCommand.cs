/*
 * Packages a tile placement request as a command. The constructor stores the player, the die
 * index, an index into the player's tile storage and the target field. Execute hands them, with
 * the current game data and the message manager, to the game logic controller in one synchronous
 * call.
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
    public class DisplayRequestPlaceTileCommand : ICommand
    {
        public DisplayRequestPlaceTileCommand(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
        {
            this.PlayerId = playerId;
            this.DieIndex = dieIndex;
            this.PlayerTileStorageIndex = playerTileStorageIndex;
            this.TargetFieldId = targetFieldId;
        }

        private Guid PlayerId { get; set; }

        private int DieIndex { get; set; }

        private int PlayerTileStorageIndex { get; set; }

        private int TargetFieldId { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // Arguments follow the controller's positional order: die index, then storage
                // index, then target field. All three are ints, so swapping two of them would
                // still compile.
                GameLogicController.RequestPlaceTile(GameHolder.Instance.GetCurrentGameData().Data, this.PlayerId, MessageManager.Instance, this.DieIndex, this.PlayerTileStorageIndex, this.TargetFieldId);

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
