/*
 * Every method here returns void and names players by Guid, while dice, tiles, depots, storage
 * slots and fields go by int index or id. The Request methods take the same values, in the same
 * order, as the fields of the matching Request message and signal types. Each DisplayRequest
 * method repeats its Request counterpart's parameters and adds a priority flag that defaults to
 * false, so callers that omit it still compile.
 */
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseController;
using ddNet.Logic.BVB.Model;

namespace ddNet.Logic.BVB.Controller
{
    /// <summary>
    /// Everything the rules controller and the AI report through: the Display* and Interaction*
    /// calls that show a change or ask a player to act, and the Request* calls that ask for a move.
    /// </summary>
    public interface IBVBMessageManager : IMessageManagerBase
    {
        /// <summary>
        /// Parameters follow RequestBuyTileMessage field for field: TileId, PlayerTileStorageIndex,
        /// TileStorageIndex, TileSlotIndex.
        /// </summary>
        void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex);
        /// <summary>
        /// The int and int-list variants differ only in the type of their payload.
        /// </summary>
        void RequestCompleteInteger(Guid playerId, int integer);
        void RequestCompleteIntegerList(Guid playerId, List<int> list);
        /// <summary>
        /// Needs only the player, matching RequestEndTurnMessage, which has no fields of its own.
        /// </summary>
        void RequestEndTurn(Guid playerId);
        void RequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId);
        void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId);
        void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex);
        /// <summary>
        /// The tile is named twice, by depot index and by tile id, along with the die and the
        /// player's storage and slot indices.
        /// </summary>
        void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex);
        void RequestTakeWorker(Guid playerId, int dieIndex);
        /// <summary>
        /// Interaction methods take the player first, then a few ints or flags such as a building
        /// tile id.
        /// </summary>
        void InteractionCastleBonusAction(Guid playerId, int buildingTile);
        void InteractionChooseMapPlaceCastle(Guid playerId, int optionalboardid);
        void InteractionEndTurn(Guid playerId);
        void InteractionPlaceTileFreely(Guid playerId, int buildingTile);
        void InteractionPlayerTurn(Guid playerId);
        void InteractionSelectGoodsToIgnore(Guid playerId, int depotIndex, int amountToIgnore);
        void InteractionSellGoodsFreely(Guid playerId, int buildingTile);
        void InteractionTakeGoods(Guid playerId, bool limited, int previousdepot);
        /// <summary>
        /// The only Interaction call given a list, which holds the FieldColor values the player may
        /// take from.
        /// </summary>
        void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors, int buildingTile);
        void InteractionThrowDice(Guid playerId, int dieamount);
        void DisplayAddGoodToDepot(int roundindex, int depotindex, int goodtype);
        void DisplayAdvanceOnShipTrack(Guid playerId, int newLevel);
        /// <summary>
        /// Its one Guid is named surrenderid rather than playerId.
        /// </summary>
        void DisplayAITakeover(Guid surrenderid);
        void DisplayChangePhase(GamePhase gamePhase);
        void DisplayClearDepots();
        void DisplayCompletionBonusEarned(Guid playerId, FieldColor regionColor, int rank);
        void DisplayDieChanged(Guid playerId, int dieIndex, int requiredWorkers, int targetNumber);
        void DisplayDieResults(Guid playerId, List<int> ints);
        void DisplayEarnScore(Guid playerId, int score);
        void DisplayGameEndScoring(Guid playerId, int tradegoodscore, int silverlingscore, int workerscore);
        void DisplayMapAndCastleChoice(Guid playerId, int mapId, int firstCastlePos);
        void DisplayNewPhase(int phaseindex);
        void DisplayNewRound(int roundindex);
        void DisplayPhaseSetup();
        void DisplayPlayerDiscardTile(Guid playerId, int targetslot, int tileId);
        void DisplayPlayerEarnedMineSilverlings(Guid playerId, List<int> mineIds);
        void DisplayPlayerEarnedSilverlings(Guid playerId, int amount);
        void DisplayPlayerEarnedWorkers(Guid playerId, int amount);
        /// <summary>
        /// Gets the whole new order of player ids at once rather than a single change.
        /// </summary>
        void DisplayPlayerOrderChanged(List<Guid> playerorder);
        void DisplayPlayerPayedSilverlings(Guid playerId, int amount);
        void DisplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot, int tileSlotId);
        void DisplayPlayerTurnEnded(Guid playerId);
        void DisplayRegionCompleted(Guid playerId, List<int> tileIds, int regionId);
        void DisplayScoreAnimals(Guid playerId, AnimalType animalType, int regionId);
        void DisplaySellGoods(Guid playerId, int goodsStorageIndex, int dieIndex);
        void DisplayStartTutorial(int tutorialIndex);
        void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId, int tileSlotIndex);
        void DisplayTakeWorker(Guid playerId, int dieIndex);
        void DisplayTilePlaced(Guid playerId, int tileId, int tilestorageindex, int targetpos, int dieIndex);
        void DisplayTransferGoodsFromDepotToPlayer(Guid playerId, int depotIndex, List<int> addedGoods);
        void DisplayUseKnowledge(Guid playerId, int knowledgeId);
        /// <summary>
        /// Also receives a whole ordered list of player ids, here named scoreorder.
        /// </summary>
        void DisplayVictory(List<Guid> scoreorder);
        /// <summary>
        /// The priority flag is optional, so a call without it passes false.
        /// </summary>
        void DisplayRequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex, bool priority = false);
        void DisplayRequestCompleteInteger(Guid playerId, int integer, bool priority = false);
        void DisplayRequestCompleteIntegerList(Guid playerId, List<int> list, bool priority = false);
        void DisplayRequestEndTurn(Guid playerId, bool priority = false);
        void DisplayRequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId, bool priority = false);
        void DisplayRequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId, bool priority = false);
        void DisplayRequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex, bool priority = false);
        void DisplayRequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex, bool priority = false);
        /// <summary>
        /// Adding a move type means adding a Request method, its DisplayRequest twin, a message
        /// class, a signal class and a branch in both MessageApplier and SignalToMessage.
        /// </summary>
        void DisplayRequestTakeWorker(Guid playerId, int dieIndex, bool priority = false);
    }
}
