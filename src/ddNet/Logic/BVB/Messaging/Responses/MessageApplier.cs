/*
 * Replays one move message onto a game. It tests the message's runtime type against each move in
 * turn, then hands the game, the message's player id, the message manager and the message's fields
 * to the matching GameLogicController method. Any type not listed throws.
 */
using System;
using ddNet.Logic.Base;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Messages.Messages;
using ddNet.Logic.BVB.Model;

namespace ddNet.Logic.BVB.Messaging.Responses
{
    /// <summary>
    /// Applies a move message to a game through the rules, reporting to the given message manager.
    /// </summary>
    public static class MessageApplier
    {
        /// <summary>
        /// Returns nothing, so the move's outcome lives in the game object and in what the rules
        /// report to mm.
        /// </summary>
        public static void Apply(Game game, GameMessageBase message, IBVBMessageManager mm)
        {
            // The acting player always comes from the message itself, and a null message throws
            // here before any type test.
            var playerId = message.PlayerId;
            // Type patterns test and cast at once, and only the first matching branch runs.
            // Besides the moves SignalToMessage produces, this chain also accepts
            // NotifyAiTakeOverMessage, which SignalToMessage never builds, and routes it to
            // AITakeOver for the message's player. For example, a RequestTakeWorkerMessage with
            // DieIndex 2 becomes RequestTakeWorker(game, playerId, mm, 2). An unlisted type throws
            // ArgumentException naming the type.
            if (message is RequestBuyTileMessage buy)
                GameLogicController.RequestBuyTile(game, playerId, mm, buy.TileId, buy.PlayerTileStorageIndex, buy.TileStorageIndex, buy.TileSlotIndex);
            else if (message is RequestCompleteIntegerMessage integer)
                GameLogicController.RequestCompleteInteger(game, playerId, mm, integer.Integer);
            else if (message is RequestCompleteIntegerListMessage list)
                GameLogicController.RequestCompleteIntegerList(game, playerId, mm, list.List);
            else if (message is RequestMapChoiceAndPlaceCastleMessage castle)
                GameLogicController.RequestMapChoiceAndPlaceCastle(game, playerId, mm, castle.OptionalMap, castle.CastlefieldId);
            else if (message is RequestPlaceTileMessage place)
                GameLogicController.RequestPlaceTile(game, playerId, mm, place.DieIndex, place.PlayerTileStorageIndex, place.TargetFieldId);
            else if (message is RequestSellGoodsMessage sell)
                GameLogicController.RequestSellGoods(game, playerId, mm, sell.DieIndex, sell.GoodsStorageIndex);
            else if (message is RequestTakeTileMessage take)
                GameLogicController.RequestTakeTile(game, playerId, mm, take.DieIndex, take.TileDepotIndex, take.TileId, take.PlayerTileStorageIndex, take.TileSlotIndex);
            else if (message is RequestTakeWorkerMessage worker)
                GameLogicController.RequestTakeWorker(game, playerId, mm, worker.DieIndex);
            else if (message is RequestEndTurnMessage)
                GameLogicController.RequestEndTurn(game, playerId, mm);
            else if (message is NotifyAiTakeOverMessage)
                GameLogicController.AITakeOver(game, playerId, mm);
            else
                throw new ArgumentException("Not a move: " + message.GetType().Name);
        }
    }
}
