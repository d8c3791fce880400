// Stand-in for the game's server: the AI that plays a seat it has taken over (a player surrendered or ran out of time).
using System;
using System.Collections.Generic;
using ddNet.Logic.Base;
using ddNet.Logic.BVB.AI;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Messages.Messages;
using ddNet.Logic.BVB.Model;

namespace GameServer
{
    /// <summary>
    /// Asks the rules for the question of the player whose turn it is, hands it to the AI, and
    /// keeps the AI's answer as the move message a player's client would have sent.
    /// </summary>
    public class ServerAiSeat : BVBDummyMessageManager, IBVBMessageManager
    {
        private readonly IBVBAI ai = new ddNet.Logic.BVB.AI.RandomAI();
        private Game game;
        private GameMessageBase move;

        /// <summary>The AI's next move for the current player of the game, or null when it has none.</summary>
        public GameMessageBase NextMove(Game game)
        {
            this.game = game;
            move = null;
            GameLogicController.Start(game, this);
            if (move != null)
            {
                move.GameId = game.Id;
                move.PlayerId = game.CurrentPlayer;
            }
            return move;
        }

        public new void InteractionChooseMapPlaceCastle(Guid playerId, int optionalboardid) { ai.DoChooseMapPlaceCastle(game, this, playerId, optionalboardid); }
        public new void InteractionPlayerTurn(Guid playerId) { ai.DoPlayerTurn(game, this, playerId); }
        public new void InteractionCastleBonusAction(Guid playerId, int buildingTile) { ai.DoCastleBonusAction(game, this, playerId); }
        public new void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors, int buildingTile) { ai.DoTakeTileFreely(game, this, playerId, allowedColors); }
        public new void InteractionPlaceTileFreely(Guid playerId, int buildingTile) { ai.DoPlaceTileFreely(game, this, playerId); }
        public new void InteractionSellGoodsFreely(Guid playerId, int buildingTile) { ai.DoSellGoodsFreely(game, this, playerId); }
        public new void InteractionTakeGoods(Guid playerId, bool limited, int previousdepot) { ai.DoTakeGoods(game, this, playerId, limited, previousdepot); }
        public new void InteractionSelectGoodsToIgnore(Guid playerId, int depotIndex, int amountToIgnore) { ai.DoSelectGoodsToIgnore(game, this, playerId, depotIndex, amountToIgnore); }
        public new void InteractionEndTurn(Guid playerId) { ai.DoEndTurn(game, this, playerId); }

        public new void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex) { move = new RequestBuyTileMessage { TileId = tileId, PlayerTileStorageIndex = playerTileStorageIndex, TileStorageIndex = tileStorageIndex, TileSlotIndex = tileSlotIndex }; }
        public new void RequestCompleteInteger(Guid playerId, int integer) { move = new RequestCompleteIntegerMessage { Integer = integer }; }
        public new void RequestCompleteIntegerList(Guid playerId, List<int> list) { move = new RequestCompleteIntegerListMessage { List = list }; }
        public new void RequestEndTurn(Guid playerId) { move = new RequestEndTurnMessage(); }
        public new void RequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId) { move = new RequestMapChoiceAndPlaceCastleMessage { OptionalMap = optionalMap, CastlefieldId = castlefieldId }; }
        public new void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId) { move = new RequestPlaceTileMessage { DieIndex = dieIndex, PlayerTileStorageIndex = playerTileStorageIndex, TargetFieldId = targetFieldId }; }
        public new void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex) { move = new RequestSellGoodsMessage { DieIndex = dieIndex, GoodsStorageIndex = goodsStorageIndex }; }
        public new void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex) { move = new RequestTakeTileMessage { DieIndex = dieIndex, TileDepotIndex = tileDepotIndex, TileId = tileId, PlayerTileStorageIndex = playerTileStorageIndex, TileSlotIndex = tileSlotIndex }; }
        public new void RequestTakeWorker(Guid playerId, int dieIndex) { move = new RequestTakeWorkerMessage { DieIndex = dieIndex }; }
    }
}
