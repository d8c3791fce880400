/*
 * Wraps a take-tile request as a command that holds six values: the player, the die index, the
 * tile depot index, the tile id, the player's tile storage index and the tile slot index. Execute
 * forwards them to the game logic controller after the current game data and the message manager.
 * It reports success, or the thrown exception, through a promise.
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
    public class DisplayRequestTakeTileCommand : ICommand
    {
        public DisplayRequestTakeTileCommand(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
        {
            this.PlayerId = playerId;
            this.DieIndex = dieIndex;
            this.TileDepotIndex = tileDepotIndex;
            this.TileId = tileId;
            this.PlayerTileStorageIndex = playerTileStorageIndex;
            this.TileSlotIndex = tileSlotIndex;
        }

        private Guid PlayerId { get; set; }

        private int DieIndex { get; set; }

        private int TileDepotIndex { get; set; }

        private int TileId { get; set; }

        private int PlayerTileStorageIndex { get; set; }

        private int TileSlotIndex { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                // Five int arguments follow the message manager in a fixed order. Because they
                // share a type, reordering them would compile and silently pass the wrong indices.
                GameLogicController.RequestTakeTile(GameHolder.Instance.GetCurrentGameData().Data, this.PlayerId, MessageManager.Instance, this.DieIndex, this.TileDepotIndex, this.TileId, this.PlayerTileStorageIndex, this.TileSlotIndex);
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
