/*
 * Requests a tile purchase. In an online game it queues a RequestBuyTileSignal for the server, and
 * in every game it shows the request locally through MessageManager. The signal is built in the
 * constructor, so its GameId comes from the game current at construction rather than at Execute.
 */
using Newtonsoft.Json;
using Promises;
using System;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class RequestBuyTileCommand : ICommand
    {
        private ddNet.Logic.BVB.Messages.Signals.RequestBuyTileSignal signal;

        public RequestBuyTileCommand(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex)
        {
            signal = new ddNet.Logic.BVB.Messages.Signals.RequestBuyTileSignal() { GameId = GameHolder.Instance.CurrentGameGuid };
            PlayerId = playerId;
            TileId = tileId;
            signal.TileId = tileId;
            PlayerTileStorageIndex = playerTileStorageIndex;
            signal.PlayerTileStorageIndex = playerTileStorageIndex;
            TileStorageIndex = tileStorageIndex;
            signal.TileStorageIndex = tileStorageIndex;
            TileSlotIndex = tileSlotIndex;
            signal.TileSlotIndex = tileSlotIndex;
        }

        /// <summary>
        /// Not copied into the signal; used only for the local display.
        /// </summary>
        private Guid PlayerId { get; set; }
        private int TileId { get; set; }
        private int PlayerTileStorageIndex { get; set; }
        private int TileStorageIndex { get; set; }
        private int TileSlotIndex { get; set; }

        public Promises.Promise<Exception> Execute()
        {
            Deferred<Exception> result = new Deferred<Exception>();
            try
            {
                // Local games send nothing, so the display call below is their only effect.
                if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
                {
                    MessageManager.Instance.QueuedServerMessages.Add(signal);
                }
                // Resolved before DisplayRequestBuyTile runs, so the promise does not wait on the
                // display.
                result.Resolve();
                MessageManager.Instance.DisplayRequestBuyTile(PlayerId, TileId,PlayerTileStorageIndex, TileStorageIndex, TileSlotIndex, false);
            }
            catch (Exception ex)
            {
                result.Reject(ex);
            }

            return result.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

    }
}
