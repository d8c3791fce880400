/*
 * Provides an IBVBMessageManager whose every member is an empty body, so each call from the rules
 * returns immediately with no effect and no return value. Because no call blocks or leaves
 * anything pending, the rules can run through turns with no screen, player input or network
 * attached. The class holds no fields, so one instance can serve any number of games.
 */
using System;
using System.Collections.Generic;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;

/// <summary>
/// Message manager for games that are not on screen: the rules still change the game's state,
/// but nothing is shown, asked or sent.
/// </summary>
public class BVBDummyMessageManager : IBVBMessageManager
{
    /// <summary>
    /// The Request calls carry the acting player plus the move's indexes. Here they are dropped, so
    /// no request leaves the client.
    /// </summary>
    public void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex) { }
    public void RequestCompleteInteger(Guid playerId, int integer) { }
    public void RequestCompleteIntegerList(Guid playerId, List<int> list) { }
    /// <summary>
    /// Ending a turn is ignored like every other request.
    /// </summary>
    public void RequestEndTurn(Guid playerId) { }
    public void RequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId) { }
    public void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId) { }
    public void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex) { }
    public void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex) { }
    public void RequestTakeWorker(Guid playerId, int dieIndex) { }
    /// <summary>
    /// The Interaction calls name the player whose input is needed. Here they return at once and
    /// leave no prompt open.
    /// </summary>
    public void InteractionCastleBonusAction(Guid playerId, int buildingTile) { }
    public void InteractionChooseMapPlaceCastle(Guid playerId, int optionalboardid) { }
    public void InteractionEndTurn(Guid playerId) { }
    public void InteractionPlaceTileFreely(Guid playerId, int buildingTile) { }
    /// <summary>
    /// The player turn interaction is ignored, as are all the others.
    /// </summary>
    public void InteractionPlayerTurn(Guid playerId) { }
    public void InteractionSelectGoodsToIgnore(Guid playerId, int depotIndex, int amountToIgnore) { }
    public void InteractionSellGoodsFreely(Guid playerId, int buildingTile) { }
    public void InteractionTakeGoods(Guid playerId, bool limited, int previousdepot) { }
    /// <summary>
    /// The list of allowed colours is not read, so a null list is accepted.
    /// </summary>
    public void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors, int buildingTile) { }
    /// <summary>
    /// A dice throw interaction is not handled either.
    /// </summary>
    public void InteractionThrowDice(Guid playerId, int dieamount) { }
    /// <summary>
    /// The Display calls report each state change the rules make. All of them are no-ops, so none
    /// of their arguments is ever read.
    /// </summary>
    public void DisplayAddGoodToDepot(int roundindex, int depotindex, int goodtype) { }
    public void DisplayAdvanceOnShipTrack(Guid playerId, int newLevel) { }
    /// <summary>
    /// The surrendering player's id is accepted and ignored.
    /// </summary>
    public void DisplayAITakeover(Guid surrenderid) { }
    public void DisplayChangePhase(GamePhase gamePhase) { }
    public void DisplayClearDepots() { }
    public void DisplayCompletionBonusEarned(Guid playerId, FieldColor regionColor, int rank) { }
    public void DisplayDieChanged(Guid playerId, int dieIndex, int requiredWorkers, int targetNumber) { }
    /// <summary>
    /// Lists passed to the display calls are never iterated, so a null or empty list has the same
    /// effect.
    /// </summary>
    public void DisplayDieResults(Guid playerId, List<int> ints) { }
    public void DisplayEarnScore(Guid playerId, int score) { }
    public void DisplayGameEndScoring(Guid playerId, int tradegoodscore, int silverlingscore, int workerscore) { }
    public void DisplayMapAndCastleChoice(Guid playerId, int mapId, int firstCastlePos) { }
    public void DisplayNewPhase(int phaseindex) { }
    public void DisplayNewRound(int roundindex) { }
    public void DisplayPhaseSetup() { }
    public void DisplayPlayerDiscardTile(Guid playerId, int targetslot, int tileId) { }
    public void DisplayPlayerEarnedMineSilverlings(Guid playerId, List<int> mineIds) { }
    public void DisplayPlayerEarnedSilverlings(Guid playerId, int amount) { }
    public void DisplayPlayerEarnedWorkers(Guid playerId, int amount) { }
    /// <summary>
    /// A change in player order is not shown.
    /// </summary>
    public void DisplayPlayerOrderChanged(List<Guid> playerorder) { }
    public void DisplayPlayerPayedSilverlings(Guid playerId, int amount) { }
    public void DisplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot, int tileSlotId) { }
    public void DisplayPlayerTurnEnded(Guid playerId) { }
    public void DisplayRegionCompleted(Guid playerId, List<int> tileIds, int regionId) { }
    public void DisplayScoreAnimals(Guid playerId, AnimalType animalType, int regionId) { }
    public void DisplaySellGoods(Guid playerId, int goodsStorageIndex, int dieIndex) { }
    /// <summary>
    /// Starting a tutorial has no effect.
    /// </summary>
    public void DisplayStartTutorial(int tutorialIndex) { }
    public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId, int tileSlotIndex) { }
    public void DisplayTakeWorker(Guid playerId, int dieIndex) { }
    public void DisplayTilePlaced(Guid playerId, int tileId, int tilestorageindex, int targetpos, int dieIndex) { }
    public void DisplayTransferGoodsFromDepotToPlayer(Guid playerId, int depotIndex, List<int> addedGoods) { }
    public void DisplayUseKnowledge(Guid playerId, int knowledgeId) { }
    /// <summary>
    /// Even victory is shown nowhere; the score order is ignored.
    /// </summary>
    public void DisplayVictory(List<Guid> scoreorder) { }
    /// <summary>
    /// The DisplayRequest calls add an optional priority flag. C# uses these defaults of false only
    /// when a call is made through this class's type; calls through the interface use the
    /// interface's own defaults.
    /// </summary>
    public void DisplayRequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex, bool priority = false) { }
    public void DisplayRequestCompleteInteger(Guid playerId, int integer, bool priority = false) { }
    public void DisplayRequestCompleteIntegerList(Guid playerId, List<int> list, bool priority = false) { }
    public void DisplayRequestEndTurn(Guid playerId, bool priority = false) { }
    public void DisplayRequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId, bool priority = false) { }
    public void DisplayRequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId, bool priority = false) { }
    public void DisplayRequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex, bool priority = false) { }
    public void DisplayRequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex, bool priority = false) { }
    /// <summary>
    /// The last DisplayRequest method is also a no-op.
    /// </summary>
    public void DisplayRequestTakeWorker(Guid playerId, int dieIndex, bool priority = false) { }
}
