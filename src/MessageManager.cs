/*
 * Turns game events into command objects for the client and turns local player actions into
 * requests for the server. Request methods pass their command to TryRequest. Interaction and
 * Display methods pass theirs to TryDisplay. DisplayRequest methods choose between TryDisplay and
 * TryInteraction by a priority flag. SetSpecificGameReferences sets up the hub and connection and
 * must run before GetGameHub returns anything but null. RegisterListeners subscribes one handler
 * per incoming message type: a message for a stored game that is not on screen is applied directly
 * to that game's data, a message for the game on screen goes through the matching DisplayRequest
 * method, and an unknown game id is logged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ddNet.BaseLogic.BaseController;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Messages;
using ddNet.Logic.BVB.Messages.Messages;
using ddNet.Logic.BVB.Model;
using JetBrains.Annotations;
using Assets._DDNetSharedScripts.MessageManagerNamespace;
using Assets.Scripts.BVBHubs;
using Assets.Scripts.Commands;
using Assets._DDNetLibs;
using _DDNetLibs;
using Assets._DDNetLibs.Net.SignalRHubs;
using Assets._DDNetSharedScripts;
using ddNet.Logic.Base.ddNetMessaging;

/// <summary>
/// this message manager deals with the conversion of messages from the server system to clients.
/// on the client, it also handles the conversion of client requests to server systems.
/// </summary>
public class MessageManager : ClientMessageManagerBase<Game, Player, Statistics, MessageManager>, IBVBMessageManager
{
    #region StaticFields

    /// <summary>
    /// Static, so every instance shares one hub. It stays null until SetSpecificGameReferences
    /// creates it, and a second call to that method replaces it with a new hub.
    /// </summary>
    public static ddNetGameBVBHub GameHub;

    #endregion

    #region Fields

    public string GamePrefix;

    #endregion

    #region Properties

    /// <summary>
    /// Returns the shared static hub rather than a per-instance one, so the result is null before
    /// setup has run.
    /// </summary>
    public override IGameHubBase GetGameHub()
    {
        return GameHub;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Each Request method packs its arguments, in the same order, into a command and hands it to
    /// TryRequest. No checks are made here, so index ranges and player validity are left to
    /// whatever handles the command.
    /// </summary>
    public void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex)
    {
        TryRequest(new RequestBuyTileCommand(playerId, tileId, playerTileStorageIndex, tileStorageIndex, tileSlotIndex));
    }

    /// <summary>
    /// Sends a single chosen integer for a pending choice. The meaning of the value depends on the
    /// choice it completes.
    /// </summary>
    public void RequestCompleteInteger(Guid playerId, int integer)
    {
        TryRequest(new RequestCompleteIntegerCommand(playerId, integer));
    }

    /// <summary>
    /// The list goes straight into the command as given; a null or empty list is not checked here.
    /// </summary>
    public void RequestCompleteIntegerList(Guid playerId, List<int> list)
    {
        TryRequest(new RequestCompleteIntegerListCommand(playerId, list));
    }

    public void RequestEndTurn(Guid playerId)
    {
        TryRequest(new RequestEndTurnCommand(playerId));
    }

    /// <summary>
    /// The flag and castle field id go to the command unchanged; the matching listener reads them
    /// back as OptionalMap and CastlefieldId.
    /// </summary>
    public void RequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId)
    {
        TryRequest(new RequestMapChoiceAndPlaceCastleCommand(playerId, optionalMap, castlefieldId));
    }

    public void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
    {
        TryRequest(new RequestPlaceTileCommand(playerId, dieIndex, playerTileStorageIndex, targetFieldId));
    }

    public void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex)
    {
        TryRequest(new RequestSellGoodsCommand(playerId, dieIndex, goodsStorageIndex));
    }

    /// <summary>
    /// The argument order is dieIndex, tileDepotIndex, tileId, playerTileStorageIndex,
    /// tileSlotIndex, the same order the RequestTakeTileMessage listener uses. DisplayTakeTile
    /// takes the storage and depot indices the other way round, so check the order when copying
    /// calls between them.
    /// </summary>
    public void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
    {
        TryRequest(new RequestTakeTileCommand(playerId, dieIndex, tileDepotIndex, tileId, playerTileStorageIndex, tileSlotIndex));
    }

    /// <summary>
    /// Carries only the player and the die index; no count of workers is sent.
    /// </summary>
    public void RequestTakeWorker(Guid playerId, int dieIndex)
    {
        TryRequest(new RequestTakeWorkerCommand(playerId, dieIndex));
    }

    #region	Interaction messages

    /// <summary>
    /// The Interaction methods go through TryDisplay, not TryInteraction, so they follow the same
    /// path as the plain Display commands.
    /// </summary>
    public void InteractionCastleBonusAction(Guid playerId, int buildingTile)
    {
        TryDisplay(new InteractionCastleBonusActionCommand(playerId, buildingTile));
    }

    /// <summary>
    /// Takes only the optional board id; the castle position is chosen later and sent back through
    /// RequestMapChoiceAndPlaceCastle.
    /// </summary>
    public void InteractionChooseMapPlaceCastle(Guid playerId, int optionalboardid)
    {
        TryDisplay(new InteractionChooseMapPlaceCastleCommand(playerId, optionalboardid));
    }

    public void InteractionEndTurn(Guid playerId)
    {
        TryDisplay(new InteractionEndTurnCommand(playerId));
    }

    public void InteractionPlaceTileFreely(Guid playerId, int buildingTile)
    {
        TryDisplay(new InteractionPlaceTileFreelyCommand(playerId, buildingTile));
    }

    public void InteractionPlayerTurn(Guid playerId)
    {
        TryDisplay(new InteractionPlayerTurnCommand(playerId));
    }

    /// <summary>
    /// The depot index and the number of goods to ignore are both passed through unchecked; a zero
    /// or negative amount is not filtered here.
    /// </summary>
    public void InteractionSelectGoodsToIgnore(Guid playerId, int depotIndex, int amountToIgnore)
    {
        TryDisplay(new InteractionSelectGoodsToIgnoreCommand(playerId, depotIndex, amountToIgnore));
    }

    public void InteractionSellGoodsFreely(Guid playerId, int buildingTile)
    {
        TryDisplay(new InteractionSellGoodsFreelyCommand(playerId, buildingTile));
    }

    /// <summary>
    /// The limited flag and the previous depot index go to the command as given.
    /// </summary>
    public void InteractionTakeGoods(Guid playerId, bool limited, int previousdepot)
    {
        TryDisplay(new InteractionTakeGoodsCommand(playerId, limited, previousdepot));
    }

    /// <summary>
    /// The allowed colours list goes into the command unchanged; an empty or null list is not
    /// checked here.
    /// </summary>
    public void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors, int buildingTile)
    {
        TryDisplay(new InteractionTakeTileFreelyCommand(playerId, allowedColors, buildingTile));
    }

    /// <summary>
    /// The number of dice to throw is passed as given; the die results come later through
    /// DisplayDieResults.
    /// </summary>
    public void InteractionThrowDice(Guid playerId, int dieamount)
    {
        TryDisplay(new InteractionThrowDiceCommand(playerId, dieamount));
    }

    #endregion

    #region Display Messages

    /// <summary>
    /// Each Display method wraps its arguments in a matching command and passes it to TryDisplay.
    /// Several of them, such as this one and DisplayClearDepots, take no player id and apply to
    /// shared board state.
    /// </summary>
    public void DisplayAddGoodToDepot(int roundindex, int depotindex, int goodtype)
    {
        TryDisplay(new DisplayAddGoodToDepotCommand(roundindex, depotindex, goodtype));
    }

    public void DisplayAdvanceOnShipTrack(Guid playerId, int newLevel)
    {
        TryDisplay(new DisplayAdvanceOnShipTrackCommand(playerId, newLevel));
    }

    /// <summary>
    /// The id names the player who surrendered; it is the only data the command carries.
    /// </summary>
    public void DisplayAITakeover(Guid surrenderid)
    {
        TryDisplay(new DisplayAITakeoverCommand(surrenderid));
    }

    /// <summary>
    /// Takes a GamePhase value, while DisplayNewPhase takes a plain phase index; the two build
    /// different commands.
    /// </summary>
    public void DisplayChangePhase(GamePhase gamePhase)
    {
        TryDisplay(new DisplayChangePhaseCommand(gamePhase));
    }

    /// <summary>
    /// Takes no arguments, so the command itself stands for clearing every depot.
    /// </summary>
    public void DisplayClearDepots()
    {
        TryDisplay(new DisplayClearDepotsCommand());
    }

    public void DisplayCompletionBonusEarned(Guid playerId, FieldColor regionColor, int rank)
    {
        TryDisplay(new DisplayCompletionBonusEarnedCommand(playerId, regionColor, rank));
    }

    public void DisplayDieChanged(Guid playerId, int dieIndex, int requiredWorkers, int targetNumber)
    {
        TryDisplay(new DisplayDieChangedCommand(playerId, dieIndex, requiredWorkers, targetNumber));
    }

    /// <summary>
    /// The die values list goes into the command unchanged.
    /// </summary>
    public void DisplayDieResults(Guid playerId, List<int> ints)
    {
        TryDisplay(new DisplayDieResultsCommand(playerId, ints));
    }

    public void DisplayEarnScore(Guid playerId, int score)
    {
        TryDisplay(new DisplayEarnScoreCommand(playerId, score));
    }

    /// <summary>
    /// The three score parts are passed separately; no total is computed here.
    /// </summary>
    public void DisplayGameEndScoring(Guid playerId, int tradegoodscore, int silverlingscore, int workerscore)
    {
        TryDisplay(new DisplayGameEndScoringCommand(playerId, tradegoodscore, silverlingscore, workerscore));
    }

    public void DisplayMapAndCastleChoice(Guid playerId, int mapId, int firstCastlePos)
    {
        TryDisplay(new DisplayMapAndCastleChoiceCommand(playerId, mapId, firstCastlePos));
    }

    public void DisplayNewPhase(int phaseindex)
    {
        TryDisplay(new DisplayNewPhaseCommand(phaseindex));
    }

    public void DisplayNewRound(int roundindex)
    {
        TryDisplay(new DisplayNewRoundCommand(roundindex));
    }

    public void DisplayPhaseSetup()
    {
        TryDisplay(new DisplayPhaseSetupCommand());
    }

    public void DisplayPlayerDiscardTile(Guid playerId, int targetslot, int tileId)
    {
        TryDisplay(new DisplayPlayerDiscardTileCommand(playerId, targetslot, tileId));
    }

    public void DisplayPlayerEarnedMineSilverlings(Guid playerId, List<int> mineIds)
    {
        TryDisplay(new DisplayPlayerEarnedMineSilverlingsCommand(playerId, mineIds));
    }

    public void DisplayPlayerEarnedSilverlings(Guid playerId, int amount)
    {
        TryDisplay(new DisplayPlayerEarnedSilverlingsCommand(playerId, amount));
    }

    public void DisplayPlayerEarnedWorkers(Guid playerId, int amount)
    {
        TryDisplay(new DisplayPlayerEarnedWorkersCommand(playerId, amount));
    }

    /// <summary>
    /// The new player order is sent as a list of player ids; this method does not check that the
    /// list is complete or free of duplicates.
    /// </summary>
    public void DisplayPlayerOrderChanged(List<Guid> playerorder)
    {
        TryDisplay(new DisplayPlayerOrderChangedCommand(playerorder));
    }

    public void DisplayPlayerPayedSilverlings(Guid playerId, int amount)
    {
        TryDisplay(new DisplayPlayerPayedSilverlingsCommand(playerId, amount));
    }

    /// <summary>
    /// Five values pass through in this order: player, depot, tile, target slot, tile slot id.
    /// </summary>
    public void DisplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot, int tileSlotId)
    {
        TryDisplay(new DisplayPlayerTookTileCommand(playerId, depotIndex, tileId, targetslot, tileSlotId));
    }

    public void DisplayPlayerTurnEnded(Guid playerId)
    {
        TryDisplay(new DisplayPlayerTurnEndedCommand(playerId));
    }

    /// <summary>
    /// Sends the tiles of the finished region together with its id.
    /// </summary>
    public void DisplayRegionCompleted(Guid playerId, List<int> tileIds, int regionId)
    {
        TryDisplay(new DisplayRegionCompletedCommand(playerId, tileIds, regionId));
    }

    public void DisplayScoreAnimals(Guid playerId, AnimalType animalType, int regionId)
    {
        TryDisplay(new DisplayScoreAnimalsCommand(playerId, animalType, regionId));
    }

    public void DisplaySellGoods(Guid playerId, int goodsStorageIndex, int dieIndex)
    {
        TryDisplay(new DisplaySellGoodsCommand(playerId, goodsStorageIndex, dieIndex));
    }

    /// <summary>
    /// Only a tutorial index is passed; no player is involved.
    /// </summary>
    public void DisplayStartTutorial(int tutorialIndex)
    {
        TryDisplay(new DisplayStartTutorialCommand(tutorialIndex));
    }

    /// <summary>
    /// The argument order here is dieIndex, playerTileStorageIndex, tileDepotIndex, tileId,
    /// tileSlotIndex, which is not the order RequestTakeTile uses for the same values.
    /// </summary>
    public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId, int tileSlotIndex)
    {
        TryDisplay(new DisplayTakeTileCommand(playerId, dieIndex, playerTileStorageIndex, tileDepotIndex, tileId, tileSlotIndex));
    }

    public void DisplayTakeWorker(Guid playerId, int dieIndex)
    {
        TryDisplay(new DisplayTakeWorkerCommand(playerId, dieIndex));
    }

    /// <summary>
    /// The die index comes last here, while RequestPlaceTile puts it before the storage index and
    /// the target field.
    /// </summary>
    public void DisplayTilePlaced(Guid playerId, int tileId, int tilestorageindex, int targetpos, int dieIndex)
    {
        TryDisplay(new DisplayTilePlacedCommand(playerId, tileId, tilestorageindex, targetpos, dieIndex));
    }

    /// <summary>
    /// The goods list is passed through as given; an empty list still builds a command.
    /// </summary>
    public void DisplayTransferGoodsFromDepotToPlayer(Guid playerId, int depotIndex, List<int> addedGoods)
    {
        TryDisplay(new DisplayTransferGoodsFromDepotToPlayerCommand(playerId, depotIndex, addedGoods));
    }

    public void DisplayUseKnowledge(Guid playerId, int knowledgeId)
    {
        TryDisplay(new DisplayUseKnowledgeCommand(playerId, knowledgeId));
    }

    /// <summary>
    /// The list holds player ids in score order.
    /// </summary>
    public void DisplayVictory(List<Guid> scoreorder)
    {
        TryDisplay(new DisplayVictoryCommand(scoreorder));
    }

    #endregion

    #region RequestMessages

    /// <summary>
    /// With priority true the command goes to TryDisplay; with the default false it goes to
    /// TryInteraction. The command is the same in both branches. The listeners pass args.Priority
    /// as this flag, so the incoming message decides which path is taken.
    /// </summary>
    public void DisplayRequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestBuyTileCommand(playerId, tileId, playerTileStorageIndex, tileStorageIndex, tileSlotIndex));
        else
            TryInteraction(new DisplayRequestBuyTileCommand(playerId, tileId, playerTileStorageIndex, tileStorageIndex, tileSlotIndex));
    }

    /// <summary>
    /// Same priority split as DisplayRequestBuyTile; only the command type and its integer differ.
    /// </summary>
    public void DisplayRequestCompleteInteger(Guid playerId, int integer, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestCompleteIntegerCommand(playerId, integer));
        else
            TryInteraction(new DisplayRequestCompleteIntegerCommand(playerId, integer));
    }

    /// <summary>
    /// Same priority split; the list goes unchanged into whichever branch runs.
    /// </summary>
    public void DisplayRequestCompleteIntegerList(Guid playerId, List<int> list, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestCompleteIntegerListCommand(playerId, list));
        else
            TryInteraction(new DisplayRequestCompleteIntegerListCommand(playerId, list));
    }

    /// <summary>
    /// Same priority split, carrying only the player id.
    /// </summary>
    public void DisplayRequestEndTurn(Guid playerId, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestEndTurnCommand(playerId));
        else
            TryInteraction(new DisplayRequestEndTurnCommand(playerId));
    }

    /// <summary>
    /// Same priority split, with the map flag and the castle field id.
    /// </summary>
    public void DisplayRequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestMapChoiceAndPlaceCastleCommand(playerId, optionalMap, castlefieldId));
        else
            TryInteraction(new DisplayRequestMapChoiceAndPlaceCastleCommand(playerId, optionalMap, castlefieldId));
    }

    /// <summary>
    /// Same priority split, with die, storage index and target field in the order of
    /// RequestPlaceTile.
    /// </summary>
    public void DisplayRequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestPlaceTileCommand(playerId, dieIndex, playerTileStorageIndex, targetFieldId));
        else
            TryInteraction(new DisplayRequestPlaceTileCommand(playerId, dieIndex, playerTileStorageIndex, targetFieldId));
    }

    /// <summary>
    /// Same priority split, with the die index before the goods storage index, as in
    /// RequestSellGoods.
    /// </summary>
    public void DisplayRequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestSellGoodsCommand(playerId, dieIndex, goodsStorageIndex));
        else
            TryInteraction(new DisplayRequestSellGoodsCommand(playerId, dieIndex, goodsStorageIndex));
    }

    /// <summary>
    /// Same priority split, using the argument order of RequestTakeTile, not that of
    /// DisplayTakeTile.
    /// </summary>
    public void DisplayRequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestTakeTileCommand(playerId, dieIndex, tileDepotIndex, tileId, playerTileStorageIndex, tileSlotIndex));
        else
            TryInteraction(new DisplayRequestTakeTileCommand(playerId, dieIndex, tileDepotIndex, tileId, playerTileStorageIndex, tileSlotIndex));
    }

    /// <summary>
    /// Same priority split, with the die index only.
    /// </summary>
    public void DisplayRequestTakeWorker(Guid playerId, int dieIndex, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestTakeWorkerCommand(playerId, dieIndex));
        else
            TryInteraction(new DisplayRequestTakeWorkerCommand(playerId, dieIndex));
    }

    #endregion

    #endregion

    #region InheritedMethods

    /// <summary>
    /// Wires this game into the shared networking and manager layers. It must run before GetGameHub
    /// is used and before anything reads BaseManagerHolder.
    /// </summary>
    protected override void SetSpecificGameReferences()
    {
        // The message assembly is found through RequestBuyTileMessage, so the connection uses
        // whatever assembly that type lives in.
        var messagesAssembly = Assembly.GetAssembly(typeof(RequestBuyTileMessage));

        // The prefix is set before the hub and connection are made; the same "bvb" string is also
        // the connection name on the next lines.
        ddNetIdentityManager.Instance.SetGamePrefix("bvb");
        // Assigning here replaces the static hub for every instance, so GetGameHub now returns
        // this new object.
        GameHub = new ddNetGameBVBHub();
        // The type argument, the message assembly, the name and the hub instance all go into one
        // SetConnection call.
        SRManager._.SetConnection<ddNetGameBVBHub>(messagesAssembly, "bvb", GameHub);

        // Stores the generic singletons typed for this game's Game, Player and Statistics so that
        // code using BaseManagerHolder reaches them.
        BaseManagerHolder.OnlinePlayManager = OnlinePlayManagerBase<Game, Player, Statistics>.Instance;
        BaseManagerHolder.GameHolder = GameHolderBase<Game, Player, Statistics>.Instance;
    }


    /// <summary>
    /// Every request handler below uses the same three-way test on the message's GameId. An id not
    /// in Games is only logged. A stored game that is not on screen has the logic run on its data
    /// at once. The game on screen has the message go through the DisplayRequest method with
    /// args.Priority.
    /// </summary>
    protected override void RegisterListeners()
    {
        LPManager._.AddListener(typeof(RequestBuyTileMessage), (sender, args) =>
        {
            // A direct cast, so a message of another type would throw InvalidCastException rather
            // than be skipped.
            var requestBuyTileMessage = (RequestBuyTileMessage) args.Message;

            // Guards the Games[...] lookups below; without it an unknown id would throw
            // KeyNotFoundException from the dictionary indexer.
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(requestBuyTileMessage.GameId))
            {
                // This game is not on screen, so its stored data is changed directly. A new
                // BVBDummyMessageManager is passed instead of this instance, so the logic's
                // messages do not go through this manager's display commands.
                if (requestBuyTileMessage.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestBuyTile(GameHolderBase<Game, Player, Statistics>._.Games[requestBuyTileMessage.GameId].Data, requestBuyTileMessage.PlayerId, new BVBDummyMessageManager(), requestBuyTileMessage.TileId, requestBuyTileMessage.PlayerTileStorageIndex, requestBuyTileMessage.TileStorageIndex, requestBuyTileMessage.TileSlotIndex);
                    // Guid.Empty as the current game means no game is open, so the menu entry for
                    // this game is refreshed. Otherwise another game is open and
                    // GoToNextGameManager updates its data instead.
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(requestBuyTileMessage.GameId);
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == requestBuyTileMessage.GameId)
                {
                    // For the game on screen the logic is not called here. The message goes
                    // through DisplayRequestBuyTile, and args.Priority picks TryDisplay or
                    // TryInteraction.
                    DisplayRequestBuyTile(requestBuyTileMessage.PlayerId, requestBuyTileMessage.TileId, requestBuyTileMessage.PlayerTileStorageIndex, requestBuyTileMessage.TileStorageIndex, requestBuyTileMessage.TileSlotIndex, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // Same pattern as the buy-tile handler, carrying one integer.
        LPManager._.AddListener(typeof(RequestCompleteIntegerMessage), (sender, args) =>
        {
            var requestCompleteIntegerMessage = (RequestCompleteIntegerMessage) args.Message;

            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(requestCompleteIntegerMessage.GameId))
            {
                if (requestCompleteIntegerMessage.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    // The Integer field is passed as the last logic argument, after the dummy
                    // manager.
                    GameLogicController.RequestCompleteInteger(GameHolderBase<Game, Player, Statistics>._.Games[requestCompleteIntegerMessage.GameId].Data, requestCompleteIntegerMessage.PlayerId, new BVBDummyMessageManager(), requestCompleteIntegerMessage.Integer);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(requestCompleteIntegerMessage.GameId);
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == requestCompleteIntegerMessage.GameId)
                {
                    DisplayRequestCompleteInteger(requestCompleteIntegerMessage.PlayerId, requestCompleteIntegerMessage.Integer, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // Same pattern, carrying a list of integers.
        LPManager._.AddListener(typeof(RequestCompleteIntegerListMessage), (sender, args) =>
        {
            var requestCompleteIntegerListMessage = (RequestCompleteIntegerListMessage) args.Message;

            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(requestCompleteIntegerListMessage.GameId))
            {
                if (requestCompleteIntegerListMessage.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    // The message's List reaches the logic unchanged; no null or empty check is
                    // made here.
                    GameLogicController.RequestCompleteIntegerList(GameHolderBase<Game, Player, Statistics>._.Games[requestCompleteIntegerListMessage.GameId].Data, requestCompleteIntegerListMessage.PlayerId, new BVBDummyMessageManager(), requestCompleteIntegerListMessage.List);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(requestCompleteIntegerListMessage.GameId);
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == requestCompleteIntegerListMessage.GameId)
                {
                    DisplayRequestCompleteIntegerList(requestCompleteIntegerListMessage.PlayerId, requestCompleteIntegerListMessage.List, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // Same pattern, with no data beyond the player id.
        LPManager._.AddListener(typeof(RequestEndTurnMessage), (sender, args) =>
        {
            var requestEndTurnMessage = (RequestEndTurnMessage) args.Message;

            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(requestEndTurnMessage.GameId))
            {
                if (requestEndTurnMessage.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    // EndTurn takes only the game data, the player and the dummy manager.
                    GameLogicController.RequestEndTurn(GameHolderBase<Game, Player, Statistics>._.Games[requestEndTurnMessage.GameId].Data, requestEndTurnMessage.PlayerId, new BVBDummyMessageManager());
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(requestEndTurnMessage.GameId);
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == requestEndTurnMessage.GameId)
                {
                    DisplayRequestEndTurn(requestEndTurnMessage.PlayerId, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // Same pattern, carrying the optional-map flag and the castle field id.
        LPManager._.AddListener(typeof(RequestMapChoiceAndPlaceCastleMessage), (sender, args) =>
        {
            var requestMapChoiceAndPlaceCastleMessage = (RequestMapChoiceAndPlaceCastleMessage) args.Message;

            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(requestMapChoiceAndPlaceCastleMessage.GameId))
            {
                if (requestMapChoiceAndPlaceCastleMessage.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestMapChoiceAndPlaceCastle(GameHolderBase<Game, Player, Statistics>._.Games[requestMapChoiceAndPlaceCastleMessage.GameId].Data, requestMapChoiceAndPlaceCastleMessage.PlayerId, new BVBDummyMessageManager(), requestMapChoiceAndPlaceCastleMessage.OptionalMap, requestMapChoiceAndPlaceCastleMessage.CastlefieldId);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(requestMapChoiceAndPlaceCastleMessage.GameId);
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == requestMapChoiceAndPlaceCastleMessage.GameId)
                {
                    DisplayRequestMapChoiceAndPlaceCastle(requestMapChoiceAndPlaceCastleMessage.PlayerId, requestMapChoiceAndPlaceCastleMessage.OptionalMap, requestMapChoiceAndPlaceCastleMessage.CastlefieldId, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // Same pattern for placing a tile.
        LPManager._.AddListener(typeof(RequestPlaceTileMessage), (sender, args) =>
        {
            var requestPlaceTileMessage = (RequestPlaceTileMessage) args.Message;

            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(requestPlaceTileMessage.GameId))
            {
                if (requestPlaceTileMessage.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    // Die index, storage index and target field reach the logic in the order used
                    // by RequestPlaceTile.
                    GameLogicController.RequestPlaceTile(GameHolderBase<Game, Player, Statistics>._.Games[requestPlaceTileMessage.GameId].Data, requestPlaceTileMessage.PlayerId, new BVBDummyMessageManager(), requestPlaceTileMessage.DieIndex, requestPlaceTileMessage.PlayerTileStorageIndex, requestPlaceTileMessage.TargetFieldId);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(requestPlaceTileMessage.GameId);
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == requestPlaceTileMessage.GameId)
                {
                    DisplayRequestPlaceTile(requestPlaceTileMessage.PlayerId, requestPlaceTileMessage.DieIndex, requestPlaceTileMessage.PlayerTileStorageIndex, requestPlaceTileMessage.TargetFieldId, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // Same pattern for selling goods.
        LPManager._.AddListener(typeof(RequestSellGoodsMessage), (sender, args) =>
        {
            var requestSellGoodsMessage = (RequestSellGoodsMessage) args.Message;

            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(requestSellGoodsMessage.GameId))
            {
                if (requestSellGoodsMessage.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestSellGoods(GameHolderBase<Game, Player, Statistics>._.Games[requestSellGoodsMessage.GameId].Data, requestSellGoodsMessage.PlayerId, new BVBDummyMessageManager(), requestSellGoodsMessage.DieIndex, requestSellGoodsMessage.GoodsStorageIndex);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(requestSellGoodsMessage.GameId);
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == requestSellGoodsMessage.GameId)
                {
                    DisplayRequestSellGoods(requestSellGoodsMessage.PlayerId, requestSellGoodsMessage.DieIndex, requestSellGoodsMessage.GoodsStorageIndex, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // Same pattern for taking a tile, with five values carried over.
        LPManager._.AddListener(typeof(RequestTakeTileMessage), (sender, args) =>
        {
            var requestTakeTileMessage = (RequestTakeTileMessage) args.Message;

            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(requestTakeTileMessage.GameId))
            {
                if (requestTakeTileMessage.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    // The five values go to the logic in the message's order, which matches
                    // RequestTakeTile.
                    GameLogicController.RequestTakeTile(GameHolderBase<Game, Player, Statistics>._.Games[requestTakeTileMessage.GameId].Data, requestTakeTileMessage.PlayerId, new BVBDummyMessageManager(), requestTakeTileMessage.DieIndex, requestTakeTileMessage.TileDepotIndex, requestTakeTileMessage.TileId, requestTakeTileMessage.PlayerTileStorageIndex, requestTakeTileMessage.TileSlotIndex);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(requestTakeTileMessage.GameId);
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == requestTakeTileMessage.GameId)
                {
                    DisplayRequestTakeTile(requestTakeTileMessage.PlayerId, requestTakeTileMessage.DieIndex, requestTakeTileMessage.TileDepotIndex, requestTakeTileMessage.TileId, requestTakeTileMessage.PlayerTileStorageIndex, requestTakeTileMessage.TileSlotIndex, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // Same pattern for taking a worker.
        LPManager._.AddListener(typeof(RequestTakeWorkerMessage), (sender, args) =>
        {
            var requestTakeWorkerMessage = (RequestTakeWorkerMessage) args.Message;

            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(requestTakeWorkerMessage.GameId))
            {
                if (requestTakeWorkerMessage.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestTakeWorker(GameHolderBase<Game, Player, Statistics>._.Games[requestTakeWorkerMessage.GameId].Data, requestTakeWorkerMessage.PlayerId, new BVBDummyMessageManager(), requestTakeWorkerMessage.DieIndex);
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                        MenuScreenManagerBase<Game, Player, Statistics>.Instance.UpdateGame(requestTakeWorkerMessage.GameId);
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == requestTakeWorkerMessage.GameId)
                {
                    DisplayRequestTakeWorker(requestTakeWorkerMessage.PlayerId, requestTakeWorkerMessage.DieIndex, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // This handler differs from the request handlers: it acts only when the message is for the
        // game on screen. A stored game that is not on screen gets no change and no log entry.
        LPManager._.AddListener(typeof(NotifyAiTakeOverMessage), (sender, args) =>
        {
            var notifyAiTakeOverMessage = (NotifyAiTakeOverMessage) args.Message;

            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(notifyAiTakeOverMessage.GameId))
            {
                if (notifyAiTakeOverMessage.GameId == GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    // The end reason is set before the takeover runs, so any screen code reached
                    // during AITakeOver or EndPhase can already read it.
                    MainGameScreenManager.Instance.End_Reason = "time_up";
                    // Passes this manager, not a dummy, so the takeover's messages go through the
                    // display commands of the game on screen.
                    GameLogicController.AITakeOver(GameHolderBase<Game, Player, Statistics>._.Games[notifyAiTakeOverMessage.GameId].Data, notifyAiTakeOverMessage.PlayerId, this);
                    // The phase is ended only when the taken-over player is one of this client's
                    // local players; a remote player's takeover only runs AITakeOver.
                    if (GameHolderBase<Game, Player, Statistics>._.Games[notifyAiTakeOverMessage.GameId].LocalPlayers.Contains(notifyAiTakeOverMessage.PlayerId))
                    {
                        GameLogicController.EndPhase(GameHolderBase<Game, Player, Statistics>._.Games[notifyAiTakeOverMessage.GameId].Data, this);
                    }
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client", null);
        });
        // A chat line of the game on screen goes to its chat with the new-message mark; other games
        // show it from their chat history when they are opened.
        LPManager._.AddListener(typeof(NotifyNewGameChatMessage), (sender, args) =>
        {
            var chat = (NotifyNewGameChatMessage) args.Message;
            // Messages for any game other than the one on screen return here. That is why the
            // Games lookup below has no ContainsKey check, unlike the other handlers.
            if (chat.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                return;
            var game = GameHolderBase<Game, Player, Statistics>._.Games[chat.GameId].Data;
            // The sender's seat is their position in PlayerGuidsSorted, so a player second in that
            // list gets seat 1. The name comes from the Players lookup keyed by the same player
            // id.
            GameChatManager.Instance.AddChat(chat.Msg.Message, game.PlayerGuidsSorted.IndexOf(chat.PlayerId), game.Players[chat.PlayerId].Name, true);
        });
    }

    #endregion
}
