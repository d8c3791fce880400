/*
 * Builds the move message for a player's signal. It checks the signal's runtime type against each
 * move signal, copies the fields into a new message of the matching type, then stamps the game and
 * player ids given by the caller. The results are the inputs MessageApplier accepts, so the two
 * branch lists must stay in step.
 */
using System;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.Logic.Base;
using ddNet.Logic.BVB.Messages.Messages;
using ddNet.Logic.BVB.Messages.Signals;

namespace ddNet.Logic.BVB.Messaging
{
    /// <summary>
    /// Turns a move signal a player sent into the message the other players of the game receive.
    /// </summary>
    public static class SignalToMessage
    {
        /// <summary>
        /// The ids are taken only from the arguments; no id fields on the signal are read.
        /// </summary>
        public static GameMessageBase Convert(IddNetSignal signal, Guid gameId, Guid playerId)
        {
            // Assigned in every branch that does not throw, so the compiler accepts its use after
            // the chain.
            GameMessageBase message;
            // EndTurnSignal maps to an empty RequestEndTurnMessage. The list signal passes its
            // List object itself, so a later change to one shows in the other. A null signal
            // matches no pattern and throws ArgumentException with "null" as the name.
            if (signal is RequestBuyTileSignal buy)
                message = new RequestBuyTileMessage { TileId = buy.TileId, PlayerTileStorageIndex = buy.PlayerTileStorageIndex, TileStorageIndex = buy.TileStorageIndex, TileSlotIndex = buy.TileSlotIndex };
            else if (signal is RequestCompleteIntegerSignal integer)
                message = new RequestCompleteIntegerMessage { Integer = integer.Integer };
            else if (signal is RequestCompleteIntegerListSignal list)
                message = new RequestCompleteIntegerListMessage { List = list.List };
            else if (signal is RequestMapChoiceAndPlaceCastleSignal castle)
                message = new RequestMapChoiceAndPlaceCastleMessage { OptionalMap = castle.OptionalMap, CastlefieldId = castle.CastlefieldId };
            else if (signal is RequestPlaceTileSignal place)
                message = new RequestPlaceTileMessage { DieIndex = place.DieIndex, PlayerTileStorageIndex = place.PlayerTileStorageIndex, TargetFieldId = place.TargetFieldId };
            else if (signal is RequestSellGoodsSignal sell)
                message = new RequestSellGoodsMessage { DieIndex = sell.DieIndex, GoodsStorageIndex = sell.GoodsStorageIndex };
            else if (signal is RequestTakeTileSignal take)
                message = new RequestTakeTileMessage { DieIndex = take.DieIndex, TileDepotIndex = take.TileDepotIndex, TileId = take.TileId, PlayerTileStorageIndex = take.PlayerTileStorageIndex, TileSlotIndex = take.TileSlotIndex };
            else if (signal is RequestTakeWorkerSignal worker)
                message = new RequestTakeWorkerMessage { DieIndex = worker.DieIndex };
            else if (signal is EndTurnSignal)
                message = new RequestEndTurnMessage();
            else
                throw new ArgumentException("Not a move: " + (signal == null ? "null" : signal.GetType().Name));
            // Set after the chain so every message type gets its ids in one place. For example, a
            // RequestSellGoodsSignal with DieIndex 1 and GoodsStorageIndex 3 yields a
            // RequestSellGoodsMessage with those values plus these ids.
            message.GameId = gameId;
            message.PlayerId = playerId;
            return message;
        }
    }
}
