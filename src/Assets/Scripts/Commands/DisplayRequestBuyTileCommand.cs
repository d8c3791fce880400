/*
 * Forwards a player's request to buy a tile to the game logic controller, using the current game
 * data and the message manager, and animates nothing itself. The promise is resolved as soon as
 * RequestBuyTile returns and rejected if it throws, so it does not wait for anything that call
 * starts.
 */
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayRequestBuyTileCommand : ICommand
    {
        public DisplayRequestBuyTileCommand(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex)
        {
            PlayerId = playerId;
            TileId = tileId;
            PlayerTileStorageIndex = playerTileStorageIndex;
            TileStorageIndex = tileStorageIndex;
            TileSlotIndex = tileSlotIndex;
        }

        Guid PlayerId { get; set; }
        int TileId { get; set; }
        int PlayerTileStorageIndex { get; set; }
        int TileStorageIndex { get; set; }
        int TileSlotIndex { get; set; }

        public Promises.Promise<Exception> Execute()
        {
            var def = new Promises.Deferred<Exception>();
            try
            {
                // The four integers are passed in the order tile id, player storage index, storage
                // index, slot index.
                GameLogicController.RequestBuyTile(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, PlayerId, MessageManager.Instance, TileId, PlayerTileStorageIndex, TileStorageIndex, TileSlotIndex);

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
