// Stand-in for the game server's rules controller: applies each move to the game and reports it through the message manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using _DDNetLibs;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.MatchMaking;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Shared;
using ddNet.Logic.BVB.Model.Actions;

namespace ddNet.Logic.BVB.Controller
{
    /// <summary>
    /// The rules of a game in their plainest form. A game is created by CreateNewGame and started
    /// by StartGame; from then on the current player (Game.CurrentPlayer) is asked through an
    /// Interaction* call and answers with a Request* call, which changes the game and reports each
    /// change through Display* calls before the next question. A round: every player in turn
    /// order uses both dice (take workers, sell goods, take a tile from the depot of the die's
    /// number, place a tile on a field of the die's number; workers turn a die by one step each),
    /// may buy one black-market tile for 2 silverlings, then ends the turn. Five rounds make a
    /// phase, five phases a game; then goods, silverlings and workers are scored.
    /// A move the state does not allow is refused with an error in the log, and the player is
    /// asked again.
    /// </summary>
    public class GameLogicController
    {
        const int FreeTakeGoodsKnowledge = 2;
        const int TutorialBank = 10;

        /// <summary>
        /// The depot chosen for a goods take that waits for the goods to ignore (kept here, the
        /// model has no field for it).
        /// </summary>
        static readonly ConditionalWeakTable<Game, StrongBox<int>> ignoreDepots = new ConditionalWeakTable<Game, StrongBox<int>>();

        public static Game CreateNewGame(GameType gameType, Guid gameId, int turnTimeMinutes, List<PlayerIdNamePic> players, SetupRule setupRule, int randomSeed)
        {
            var seats = players.Select(p => new Player(p.Id, p.Name, p.ImageUrl)).ToList();
            var game = new Game(gameId, gameType, turnTimeMinutes, seats, setupRule, randomSeed);
            game.GamePhase = GamePhase.Setup;
            return game;
        }

        public void StartGame(Game game, IBVBMessageManager mm)
        {
            Start(game, mm);
        }

        /// <summary>
        /// Starts a new game (map choice, or the first phase when the maps are given); a game that
        /// has started already only asks its current player again.
        /// </summary>
        public static void Start(Game game, IBVBMessageManager mm)
        {
            if (game.GamePhase != GamePhase.Setup)
            {
                Prompt(game, mm, -1);
                return;
            }
            game.CurrentPlayer = game.PlayerOrder[0];
            // A tutorial's steps are scripted on the standard map, so it offers no map choice.
            if (game.SetupRule != SetupRule.None && game.SetupRule != SetupRule.Simple && game.MetaGameInfos.GameType != GameType.TUTORIAL && game.Players.Values.Any(p => p.Map == null))
            {
                game.GamePhase = GamePhase.ChooseMap;
                mm.DisplayChangePhase(GamePhase.ChooseMap);
                Prompt(game, mm, -1);
                return;
            }
            foreach (var player in game.Players.Values.Where(p => p.Map == null))
            {
                player.Map = GameComponentController.CreateMap(BoardData.StandardMapId);
                player.Map.PlaceTile(DefaultCastleField(player.Map), 0, 0);
            }
            StartPhase(game, mm, 0);
        }

        /// <summary>
        /// The centre field (a castle field on every map), else the castle field nearest to it.
        /// </summary>
        public static int DefaultCastleField(PlayerMap map)
        {
            int middle = PlayerMap.Width / 2;
            return map.Fields.Where(f => f != null && f.FieldColor == FieldColor.Castle)
                .OrderBy(f => Math.Abs(f.Id / PlayerMap.Width - middle) + Math.Abs(f.Id % PlayerMap.Width - middle)).First().Id;
        }

        #region Requests

        public static void RequestMapChoiceAndPlaceCastle(Game game, Guid playerId, IBVBMessageManager mm, bool optionalMap, int castlefieldId)
        {
            var player = CurrentPlayer(game, playerId, "map choice");
            if (player == null)
                return;
            int mapId = optionalMap ? player.OptionalMapID : BoardData.StandardMapId;
            if (game.GamePhase != GamePhase.ChooseMap || player.Map != null || !BoardData.HasMap(mapId))
            {
                Refuse(game, mm, playerId, "no map to choose");
                return;
            }
            var map = GameComponentController.CreateMap(mapId);
            if (castlefieldId < 0 || castlefieldId >= map.Fields.Length || map.Fields[castlefieldId] == null || map.Fields[castlefieldId].FieldColor != FieldColor.Castle)
            {
                Refuse(game, mm, playerId, "the castle must stand on a castle field");
                return;
            }
            map.PlaceTile(castlefieldId, 0, 0);
            player.Map = map;
            mm.DisplayMapAndCastleChoice(playerId, mapId, castlefieldId);
            Prompt(game, mm, -1);
        }

        public static void RequestTakeWorker(Game game, Guid playerId, IBVBMessageManager mm, int dieIndex)
        {
            var player = CurrentPlayer(game, playerId, "take worker");
            if (player == null)
                return;
            if (!DieUsable(game, player, dieIndex))
            {
                Refuse(game, mm, playerId, "die " + dieIndex + " cannot be used");
                return;
            }
            UseDie(game, player, mm, dieIndex, -1);
            player.Workers += GameComponentController.WorkersPerTakeWorker;
            mm.DisplayTakeWorker(playerId, dieIndex);
            mm.DisplayPlayerEarnedWorkers(playerId, GameComponentController.WorkersPerTakeWorker);
            Prompt(game, mm, -1);
        }

        public static void RequestSellGoods(Game game, Guid playerId, IBVBMessageManager mm, int dieIndex, int goodsStorageIndex)
        {
            var player = CurrentPlayer(game, playerId, "sell goods");
            if (player == null)
                return;
            if (!DieUsable(game, player, dieIndex) || goodsStorageIndex < 0 || goodsStorageIndex > 2 || player.TradegoodsAmounts[goodsStorageIndex] <= 0
                || !EnoughWorkers(player, dieIndex, player.TradegoodsTypes[goodsStorageIndex]))
            {
                Refuse(game, mm, playerId, "goods slot " + goodsStorageIndex + " cannot be sold with die " + dieIndex);
                return;
            }
            UseDie(game, player, mm, dieIndex, player.TradegoodsTypes[goodsStorageIndex]);
            SellGoods(game, player, mm, goodsStorageIndex, dieIndex);
            Prompt(game, mm, -1);
        }

        public static void RequestTakeTile(Game game, Guid playerId, IBVBMessageManager mm, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
        {
            var player = CurrentPlayer(game, playerId, "take tile");
            if (player == null)
                return;
            if (!DieUsable(game, player, dieIndex) || !DepotHolds(game, tileDepotIndex, tileSlotIndex, tileId) || playerTileStorageIndex < 0 || playerTileStorageIndex > 2
                || !EnoughWorkers(player, dieIndex, tileDepotIndex))
            {
                Refuse(game, mm, playerId, "tile " + tileId + " cannot be taken from depot " + tileDepotIndex + " with die " + dieIndex);
                return;
            }
            UseDie(game, player, mm, dieIndex, tileDepotIndex);
            TakeTile(game, player, mm, dieIndex, tileDepotIndex, tileId, playerTileStorageIndex, tileSlotIndex);
            Prompt(game, mm, -1);
        }

        public static void RequestPlaceTile(Game game, Guid playerId, IBVBMessageManager mm, int dieIndex, int playerTileStorageIndex, int targetFieldId)
        {
            var player = CurrentPlayer(game, playerId, "place tile");
            if (player == null)
                return;
            int tileId = playerTileStorageIndex >= 0 && playerTileStorageIndex <= 2 ? player.TileIDsStorage[playerTileStorageIndex] : -1;
            if (!DieUsable(game, player, dieIndex) || !GameComponentController.CanPlaceTile(player, tileId, targetFieldId)
                || !EnoughWorkers(player, dieIndex, player.Map.Fields[targetFieldId].DieNumber))
            {
                Refuse(game, mm, playerId, "tile from storage " + playerTileStorageIndex + " cannot be placed on field " + targetFieldId + " with die " + dieIndex);
                return;
            }
            UseDie(game, player, mm, dieIndex, player.Map.Fields[targetFieldId].DieNumber);
            PlaceTile(game, player, mm, dieIndex, playerTileStorageIndex, targetFieldId);
        }

        /// <summary>
        /// Buys a tile for 2 silverlings, once per turn: from the black market (tileStorageIndex
        /// -1) or, with knowledge 6, from a depot.
        /// </summary>
        public static void RequestBuyTile(Game game, Guid playerId, IBVBMessageManager mm, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex)
        {
            var player = CurrentPlayer(game, playerId, "buy tile");
            if (player == null)
                return;
            bool fromDepot = tileStorageIndex != -1;
            bool inPlace = fromDepot ? DepotHolds(game, tileStorageIndex, tileSlotIndex, tileId) && player.CollectedKnowledge.Contains(GameComponentController.BuyFromDepotKnowledge)
                : tileSlotIndex >= 0 && tileSlotIndex < game.CentralDepot.TileIDs.Length && tileId != -1 && game.CentralDepot.TileIDs[tileSlotIndex] == tileId;
            if (game.GamePhase != GamePhase.Running || game.RoundDescription.ActionToComplete != null || player.UsedSilverlings
                || player.Silverlings < GameComponentController.SilverlingsPerBuy || !inPlace || playerTileStorageIndex < 0 || playerTileStorageIndex > 2)
            {
                Refuse(game, mm, playerId, "tile " + tileId + " cannot be bought");
                return;
            }
            player.Silverlings -= GameComponentController.SilverlingsPerBuy;
            player.UsedSilverlings = true;
            mm.DisplayPlayerPayedSilverlings(playerId, GameComponentController.SilverlingsPerBuy);
            if (fromDepot)
            {
                mm.DisplayUseKnowledge(playerId, GameComponentController.BuyFromDepotKnowledge);
                game.TileDepots[tileStorageIndex].TileIDs[tileSlotIndex] = -1;
            }
            else
            {
                game.CentralDepot.TileIDs[tileSlotIndex] = -1;
            }
            StoreTile(player, mm, playerTileStorageIndex, tileId);
            mm.DisplayPlayerTookTile(playerId, tileStorageIndex, tileId, playerTileStorageIndex, tileSlotIndex);
            Prompt(game, mm, -1);
        }

        /// <summary>
        /// Completes a free sale (the goods slot) or a goods take (the depot).
        /// </summary>
        public static void RequestCompleteInteger(Game game, Guid playerId, IBVBMessageManager mm, int integer)
        {
            var player = CurrentPlayer(game, playerId, "complete action");
            if (player == null)
                return;
            var action = game.RoundDescription.ActionToComplete;
            if (action != null && action.Type == ActionType.SellGoods && integer >= 0 && integer <= 2 && player.TradegoodsAmounts[integer] > 0)
            {
                game.RoundDescription.ActionToComplete = null;
                SellGoods(game, player, mm, integer, -1);
                Prompt(game, mm, -1);
            }
            else if (action != null && action.Type == ActionType.TakeGoods && PendingIgnore(game) == -1 && CanTakeGoods(game, integer, action.Depot))
            {
                int toIgnore = GameComponentController.GoodsToIgnore(game, player, integer);
                if (toIgnore > 0)
                {
                    ignoreDepots.GetOrCreateValue(game).Value = integer;
                    mm.InteractionSelectGoodsToIgnore(playerId, integer, toIgnore);
                    return;
                }
                TakeGoods(game, player, mm, integer, null);
            }
            else
            {
                Refuse(game, mm, playerId, "nothing to complete with " + integer);
            }
        }

        /// <summary>
        /// Completes a free tile take {depot, tile id, storage slot, depot slot}, a free placement
        /// {storage slot, field} or the choice of goods types to leave in the depot (types that
        /// still find no free slot stay there too).
        /// </summary>
        public static void RequestCompleteIntegerList(Game game, Guid playerId, IBVBMessageManager mm, List<int> list)
        {
            var player = CurrentPlayer(game, playerId, "complete action");
            if (player == null)
                return;
            var action = game.RoundDescription.ActionToComplete;
            list = list ?? new List<int>();
            if (action != null && action.Type == ActionType.TakeTile && list.Count == 4 && DepotHolds(game, list[0], list[3], list[1])
                && action.AllowedColors.Contains(BoardData.Tiles[list[1]].Color) && list[2] >= 0 && list[2] <= 2)
            {
                game.RoundDescription.ActionToComplete = null;
                TakeTile(game, player, mm, -1, list[0], list[1], list[2], list[3]);
                Prompt(game, mm, -1);
            }
            else if (action != null && action.Type == ActionType.PlaceTile && list.Count == 2 && list[0] >= 0 && list[0] <= 2
                && GameComponentController.CanPlaceTile(player, player.TileIDsStorage[list[0]], list[1]))
            {
                game.RoundDescription.ActionToComplete = null;
                PlaceTile(game, player, mm, -1, list[0], list[1]);
            }
            else if (action != null && action.Type == ActionType.TakeGoods && PendingIgnore(game) != -1)
            {
                TakeGoods(game, player, mm, PendingIgnore(game), list);
            }
            else
            {
                Refuse(game, mm, playerId, "nothing to complete with [" + string.Join(",", list) + "]");
            }
        }

        /// <summary>
        /// Ends the current player's turn (any unused die is lost and an open bonus action
        /// dropped); the next player in turn order is asked, or the round, phase or game ends.
        /// </summary>
        public static void RequestEndTurn(Game game, Guid playerId, IBVBMessageManager mm)
        {
            var player = CurrentPlayer(game, playerId, "end turn");
            if (player == null)
                return;
            if (game.GamePhase == GamePhase.ChooseMap && player.Map == null)
            {
                Refuse(game, mm, playerId, "the map is not chosen yet");
                return;
            }
            game.RoundDescription.ActionToComplete = null;
            ignoreDepots.Remove(game);
            if (game.GamePhase == GamePhase.Running)
            {
                player.DiceAvailable = new bool[player.Dice.Length];
                SaveHistory(game, player);
            }
            mm.DisplayPlayerTurnEnded(playerId);

            int next = game.PlayerOrder.IndexOf(playerId) + 1;
            if (next < game.PlayerOrder.Count)
            {
                game.CurrentPlayer = game.PlayerOrder[next];
                Prompt(game, mm, -1);
            }
            else if (game.GamePhase == GamePhase.ChooseMap)
                StartPhase(game, mm, 0);
            else if (game.CurrentRoundIndex < GameSize.RoundsPerPhase)
                StartRound(game, mm, game.CurrentRoundIndex + 1);
            else
                EndOfPhase(game, mm);
        }

        /// <summary>
        /// The player gives up: the seat is left to the AI (DisplayAITakeover; the screen then ends
        /// the game for a local player through EndPhase).
        /// </summary>
        public static void Surrender(Game game, Guid surrenderid, IBVBMessageManager mm)
        {
            if (!game.Players.ContainsKey(surrenderid) || game.MetaGameInfos.GameEnded)
                return;
            game.Players[surrenderid].DroppedOut = true;
            mm.DisplayAITakeover(surrenderid);
        }

        /// <summary>
        /// The seat is played by the AI from now on (the side that runs the AI seats asks it).
        /// </summary>
        public static void AITakeOver(Game game, Guid takeOverId, IBVBMessageManager mm)
        {
            if (!game.Players.ContainsKey(takeOverId))
                return;
            game.Players[takeOverId].DroppedOut = true;
            Db.Log("AI takes over seat " + takeOverId + " of game " + game.Id);
        }

        /// <summary>
        /// Ends the game now with the end scoring.
        /// </summary>
        public static void EndPhase(Game game, IBVBMessageManager mm)
        {
            if (!game.MetaGameInfos.GameEnded)
                EndGame(game, mm);
        }

        #endregion

        #region Flow

        /// <summary>
        /// Asks the current player for the next step: the map, an open bonus action, a die action
        /// while a die is left, else the end of the turn.
        /// </summary>
        static void Prompt(Game game, IBVBMessageManager mm, int marker)
        {
            if (game.MetaGameInfos.GameEnded)
                return;
            var id = game.CurrentPlayer;
            var player = game.Players[id];
            game.AwaitingInputFromPlayers = new List<Guid> { id };
            if (game.GamePhase == GamePhase.ChooseMap)
            {
                if (player.Map == null)
                    mm.InteractionChooseMapPlaceCastle(id, player.OptionalMapID);
                else
                    mm.InteractionEndTurn(id);
                return;
            }
            var action = game.RoundDescription.ActionToComplete;
            if (action != null && !Completable(game, player, action))
            {
                Db.Log("Bonus action " + action.Type + " of " + player.Name + " cannot be completed and is dropped");
                game.RoundDescription.ActionToComplete = action = null;
            }
            if (action == null)
            {
                if (player.HasAvailableDice())
                    mm.InteractionPlayerTurn(id);
                else
                    mm.InteractionEndTurn(id);
                return;
            }
            switch (action.Type)
            {
                case ActionType.IncreaseWorkers:
                    mm.InteractionCastleBonusAction(id, marker);
                    break;
                case ActionType.TakeTile:
                    mm.InteractionTakeTileFreely(id, new List<FieldColor>(action.AllowedColors), marker);
                    break;
                case ActionType.PlaceTile:
                    mm.InteractionPlaceTileFreely(id, marker);
                    break;
                case ActionType.SellGoods:
                    mm.InteractionSellGoodsFreely(id, marker);
                    break;
                case ActionType.TakeGoods:
                    int depot = PendingIgnore(game);
                    if (depot != -1)
                        mm.InteractionSelectGoodsToIgnore(id, depot, GameComponentController.GoodsToIgnore(game, player, depot));
                    else
                        mm.InteractionTakeGoods(id, action.Depot != -1, action.Depot);
                    break;
            }
        }

        static bool Completable(Game game, Player player, GameAction action)
        {
            switch (action.Type)
            {
                case ActionType.TakeTile:
                    return game.TileDepots.Any(d => d.TileIDs.Any(t => t != -1 && action.AllowedColors.Contains(BoardData.Tiles[t].Color)));
                case ActionType.PlaceTile:
                    return GameComponentController.AnyPlaceableTile(player);
                case ActionType.SellGoods:
                    return player.TradegoodsAmounts.Any(a => a > 0);
                case ActionType.TakeGoods:
                    return PendingIgnore(game) != -1 || Enumerable.Range(0, GameSize.Depots).Any(d => CanTakeGoods(game, d, action.Depot));
                default:
                    return true;
            }
        }

        static void StartPhase(Game game, IBVBMessageManager mm, int phaseIndex)
        {
            if (game.GamePhase != GamePhase.Running)
            {
                game.GamePhase = GamePhase.Running;
                mm.DisplayChangePhase(GamePhase.Running);
            }
            game.CurrentPhaseIndex = phaseIndex;
            game.CurrentRoundIndex = 0;
            mm.DisplayNewPhase(phaseIndex);

            foreach (var depot in game.TileDepots)
                for (int i = 0; i < depot.TileIDs.Length; i++)
                    depot.TileIDs[i] = -1;
            for (int i = 0; i < game.CentralDepot.TileIDs.Length; i++)
                game.CentralDepot.TileIDs[i] = -1;
            game.GoodsDepots = new int[GameSize.Depots, GameSize.GoodsTypes];
            mm.DisplayClearDepots();

            int slots = Math.Min(game.Players.Count, GameSize.DepotSlots);
            foreach (var depot in game.TileDepots)
                for (int i = 0; i < slots; i++)
                    depot.TileIDs[i] = game.DrawTile();
            for (int i = 0; i < Math.Min(2 * game.Players.Count, GameSize.CentralDepotSlots); i++)
                game.CentralDepot.TileIDs[i] = game.DrawBlackTile();
            for (int depot = 0; depot < GameSize.Depots; depot++)
            {
                int good = game.DrawGood();
                if (good != -1)
                    game.GoodsDepots[depot, good]++;
            }
            for (int i = 0; i < game.RoundGoods.Length; i++)
                game.RoundGoods[i] = game.DrawGood();
            // The first tutorial's steps take the bank from the third slot of the second depot
            // and build it on field 17 (MainGameScreenManager.AdvanceTutorial).
            if (game.MetaGameInfos.GameType == GameType.TUTORIAL && phaseIndex == 0 && game.BuildingTilePool.Remove(TutorialBank))
                game.TileDepots[1].TileIDs[2] = TutorialBank;
            mm.DisplayPhaseSetup();
            StartRound(game, mm, 1);
        }

        /// <summary>
        /// Turn order from the ship track, the round's good into the depot of the white die, two
        /// dice for every player (the first also keeps the white die as a third); then the first
        /// player is asked.
        /// </summary>
        static void StartRound(Game game, IBVBMessageManager mm, int roundIndex)
        {
            game.CurrentRoundIndex = roundIndex;
            var order = new List<Guid>(game.PlayerOrder);
            game.UpdatePlayerOrder();
            if (!order.SequenceEqual(game.PlayerOrder))
                mm.DisplayPlayerOrderChanged(new List<Guid>(game.PlayerOrder));
            mm.DisplayNewRound(roundIndex);

            int good = game.RoundGoods[roundIndex - 1];
            int white = -1;
            if (good != -1)
            {
                white = game.RollDie();
                game.GoodsDepots[white, good]++;
                mm.DisplayAddGoodToDepot(roundIndex, white, good);
            }

            foreach (var id in game.PlayerOrder)
            {
                var player = game.Players[id];
                player.Dice = id == game.PlayerOrder[0] && white != -1 ? new[] { game.RollDie(), game.RollDie(), white } : new[] { game.RollDie(), game.RollDie() };
                player.DiceAvailable = new[] { true, true };
                player.UsedSilverlings = false;
                mm.InteractionThrowDice(id, player.Dice.Length);
                mm.DisplayDieResults(id, new List<int>(player.Dice));
                SaveHistory(game, player);
            }
            game.RoundDescription.ActionToComplete = null;
            game.CurrentPlayer = game.PlayerOrder[0];
            Prompt(game, mm, -1);
        }

        static void EndOfPhase(Game game, IBVBMessageManager mm)
        {
            foreach (var id in game.PlayerOrder)
            {
                var player = game.Players[id];
                var mines = player.Map.Fields.Where(f => f != null && f.FieldColor == FieldColor.Mine && f.TileId != -1).Select(f => f.Id).ToList();
                if (mines.Count == 0)
                    continue;
                player.Silverlings += mines.Count;
                mm.DisplayPlayerEarnedMineSilverlings(id, mines);
            }
            if (game.CurrentPhaseIndex + 1 < GameSize.Phases)
                StartPhase(game, mm, game.CurrentPhaseIndex + 1);
            else
                EndGame(game, mm);
        }

        /// <summary>
        /// End scoring: a point per good and per silverling, one per two workers; the ranking is by
        /// score (players who dropped out last).
        /// </summary>
        static void EndGame(Game game, IBVBMessageManager mm)
        {
            game.GamePhase = GamePhase.EndScoring;
            game.RoundDescription.ActionToComplete = null;
            mm.DisplayChangePhase(GamePhase.EndScoring);
            foreach (var id in game.PlayerGuidsSorted)
            {
                var player = game.Players[id];
                int goods = player.TradegoodsAmounts.Sum(), silverlings = player.Silverlings, workers = player.Workers / 2;
                player.Score += goods + silverlings + workers;
                player.TradegoodsAmounts = new int[GameSize.GoodsSlots];
                player.TradegoodsTypes = new[] { -1, -1, -1 };
                player.Silverlings = 0;
                player.Workers = 0;
                mm.DisplayGameEndScoring(id, goods, silverlings, workers);
            }
            var ranking = game.PlayerGuidsSorted.OrderBy(id => game.Players[id].DroppedOut ? 1 : 0).ThenByDescending(id => game.Players[id].ScorePlayer(game)).ToList();
            game.GamePhase = GamePhase.Ended;
            game.MetaGameInfos.GameEnded = true;
            game.AwaitingInputFromPlayers = new List<Guid>();
            mm.DisplayChangePhase(GamePhase.Ended);
            mm.DisplayVictory(ranking);
        }

        #endregion

        #region Moves

        static void SellGoods(Game game, Player player, IBVBMessageManager mm, int slot, int dieIndex)
        {
            int type = player.TradegoodsTypes[slot], amount = player.TradegoodsAmounts[slot];
            int points = amount * (game.Players.Count + 1);
            player.SoldgoodsAmounts[type] += amount;
            player.TradegoodsAmounts[slot] = 0;
            player.TradegoodsTypes[slot] = -1;
            player.Silverlings += 1;
            player.Score += points;
            mm.DisplaySellGoods(player.Id, slot, dieIndex);
            mm.DisplayPlayerEarnedSilverlings(player.Id, 1);
            mm.DisplayEarnScore(player.Id, points);
        }

        static void TakeTile(Game game, Player player, IBVBMessageManager mm, int dieIndex, int depot, int tileId, int storage, int slot)
        {
            game.TileDepots[depot].TileIDs[slot] = -1;
            StoreTile(player, mm, storage, tileId);
            mm.DisplayTakeTile(player.Id, dieIndex, storage, depot, tileId, slot);
        }

        /// <summary>
        /// A full storage slot loses its tile to the new one.
        /// </summary>
        static void StoreTile(Player player, IBVBMessageManager mm, int storage, int tileId)
        {
            int old = player.TileIDsStorage[storage];
            if (old != -1)
                mm.DisplayPlayerDiscardTile(player.Id, storage, old);
            player.TileIDsStorage[storage] = tileId;
        }

        static void TakeGoods(Game game, Player player, IBVBMessageManager mm, int depot, List<int> ignore)
        {
            var action = game.RoundDescription.ActionToComplete;
            ignoreDepots.Remove(game);
            game.RoundDescription.ActionToComplete = null;
            var added = GameComponentController.TransferGoods(game, player, depot, ignore);
            mm.DisplayTransferGoodsFromDepotToPlayer(player.Id, depot, added);
            if (action.Depot == -1 && player.CollectedKnowledge.Contains(FreeTakeGoodsKnowledge)
                && Enumerable.Range(0, GameSize.Depots).Any(d => CanTakeGoods(game, d, depot)))
            {
                game.RoundDescription.ActionToComplete = new GameAction(ActionType.TakeGoods) { Depot = depot };
                mm.DisplayUseKnowledge(player.Id, FreeTakeGoodsKnowledge);
            }
            Prompt(game, mm, -1);
        }

        /// <summary>
        /// Puts the stored tile on the field and applies what it brings: knowledge, animals, a
        /// ship's goods and track step, a castle's or a building's bonus, region and colour
        /// completion points.
        /// </summary>
        static void PlaceTile(Game game, Player player, IBVBMessageManager mm, int dieIndex, int storage, int fieldId)
        {
            var id = player.Id;
            var map = player.Map;
            int tileId = player.TileIDsStorage[storage];
            var tile = BoardData.Tiles[tileId];
            var field = map.Fields[fieldId];
            bool duplicate = tile.Color == FieldColor.Building && GameComponentController.BuildingInRegion(map, field.RegionId, tileId);

            player.TileIDsStorage[storage] = -1;
            var region = map.PlaceTile(fieldId, tileId, game.CurrentPhaseIndex * GameSize.RoundsPerPhase + Math.Max(0, game.CurrentRoundIndex - 1));
            mm.DisplayTilePlaced(id, tileId, storage, fieldId, dieIndex);
            if (duplicate)
                mm.DisplayUseKnowledge(id, GameComponentController.DuplicateBuildingKnowledge);

            GameAction bonus = null;
            switch (tile.Color)
            {
                case FieldColor.Knowledge:
                    player.CollectedKnowledge.Add(tile.KnowledgeType);
                    break;
                case FieldColor.Pasture:
                    int animals = region.FieldIds.Select(f => map.Fields[f].TileId).Where(t => t != -1 && BoardData.Tiles[t].AnimalType == tile.AnimalType).Sum(t => BoardData.Tiles[t].AnimalCount);
                    player.Score += animals;
                    mm.DisplayScoreAnimals(id, tile.AnimalType, region.Id);
                    mm.DisplayEarnScore(id, animals);
                    break;
                case FieldColor.Ship:
                    mm.DisplayAdvanceOnShipTrack(id, game.AdvanceOnShipTrack(id));
                    bonus = new GameAction(ActionType.TakeGoods);
                    break;
                case FieldColor.Castle:
                    bonus = new GameAction(ActionType.IncreaseWorkers);
                    break;
                case FieldColor.Building:
                    bonus = BuildingBonus(player, mm, tile.BuildingType);
                    break;
            }

            if (region.Completed)
            {
                int points = GameComponentController.RegionPoints(region.RegionSize, game.CurrentPhaseIndex);
                player.Score += points;
                mm.DisplayRegionCompleted(id, region.FieldIds.Select(f => map.Fields[f].TileId).ToList(), region.Id);
                mm.DisplayEarnScore(id, points);
                var bonuses = game.CompletionBonuses[(int)region.Color];
                if (GameComponentController.ColorCompleted(map, region.Color) && bonuses.Count < 2 && !bonuses.Contains(id))
                {
                    bonuses.Add(id);
                    int rank = bonuses.Count;
                    (rank == 1 ? player.BigBonuses : player.SmallBonuses).Add(region.Color);
                    int bonusPoints = rank == 1 ? 5 : 2;
                    player.Score += bonusPoints;
                    mm.DisplayCompletionBonusEarned(id, region.Color, rank);
                    mm.DisplayEarnScore(id, bonusPoints);
                }
            }

            game.RoundDescription.ActionToComplete = bonus;
            Prompt(game, mm, fieldId);
        }

        static GameAction BuildingBonus(Player player, IBVBMessageManager mm, BuildingType building)
        {
            switch (building)
            {
                case BuildingType.Warehouse:
                    return new GameAction(ActionType.SellGoods);
                case BuildingType.Carpenter:
                    return new GameAction(ActionType.TakeTile) { AllowedColors = new List<FieldColor> { FieldColor.Building } };
                case BuildingType.Church:
                    return new GameAction(ActionType.TakeTile) { AllowedColors = new List<FieldColor> { FieldColor.Mine, FieldColor.Knowledge, FieldColor.Castle } };
                case BuildingType.Market:
                    return new GameAction(ActionType.TakeTile) { AllowedColors = new List<FieldColor> { FieldColor.Ship, FieldColor.Pasture } };
                case BuildingType.CityHall:
                    return new GameAction(ActionType.PlaceTile);
                case BuildingType.Bank:
                    player.Silverlings += 2;
                    mm.DisplayPlayerEarnedSilverlings(player.Id, 2);
                    return null;
                case BuildingType.BoardingHouse:
                    player.Workers += 4;
                    mm.DisplayPlayerEarnedWorkers(player.Id, 4);
                    return null;
                default:
                    player.Score += 4;
                    mm.DisplayEarnScore(player.Id, 4);
                    return null;
            }
        }

        #endregion

        #region Checks

        static Player CurrentPlayer(Game game, Guid playerId, string move)
        {
            if (game.MetaGameInfos.GameEnded || game.GamePhase == GamePhase.Setup)
            {
                Db.LogError("Move refused (" + move + "): game " + game.Id + " is not running");
                return null;
            }
            if (!game.Players.ContainsKey(playerId) || game.CurrentPlayer != playerId)
            {
                Db.LogError("Move refused (" + move + "): it is not the turn of " + playerId);
                return null;
            }
            return game.Players[playerId];
        }

        static void Refuse(Game game, IBVBMessageManager mm, Guid playerId, string reason)
        {
            Db.LogError("Move of " + game.Players[playerId].Name + " refused: " + reason);
            Prompt(game, mm, -1);
        }

        /// <summary>
        /// A die of the turn (0 or 1) while no bonus action is open, or -1 (any value, no die)
        /// for the castle's bonus action.
        /// </summary>
        static bool DieUsable(Game game, Player player, int dieIndex)
        {
            if (game.GamePhase != GamePhase.Running)
                return false;
            var action = game.RoundDescription.ActionToComplete;
            if (dieIndex == -1)
                return action != null && action.Type == ActionType.IncreaseWorkers;
            return action == null && dieIndex >= 0 && dieIndex < player.DiceAvailable.Length && player.DiceAvailable[dieIndex];
        }

        static bool EnoughWorkers(Player player, int dieIndex, int target)
        {
            return dieIndex == -1 || GameComponentController.DieSteps(player.Dice[dieIndex], target) <= player.Workers;
        }

        /// <summary>
        /// Spends the die (or the castle's bonus action); workers turn it to the target value
        /// first (target -1: any value).
        /// </summary>
        static void UseDie(Game game, Player player, IBVBMessageManager mm, int dieIndex, int target)
        {
            if (dieIndex == -1)
            {
                game.RoundDescription.ActionToComplete = null;
                return;
            }
            if (target != -1)
            {
                int workers = GameComponentController.DieSteps(player.Dice[dieIndex], target);
                if (workers > 0)
                {
                    player.Workers -= workers;
                    player.Dice[dieIndex] = target;
                    mm.DisplayDieChanged(player.Id, dieIndex, workers, target);
                }
            }
            player.DiceAvailable[dieIndex] = false;
        }

        static bool DepotHolds(Game game, int depot, int slot, int tileId)
        {
            return depot >= 0 && depot < game.TileDepots.Length && slot >= 0 && slot < game.TileDepots[depot].TileIDs.Length
                && tileId != -1 && game.TileDepots[depot].TileIDs[slot] == tileId;
        }

        static bool CanTakeGoods(Game game, int depot, int previousDepot)
        {
            return depot >= 0 && depot < GameSize.Depots && GameComponentController.GoodsInDepot(game, depot) > 0
                && (previousDepot == -1 || GameComponentController.IsNeighbourDepot(depot, previousDepot));
        }

        static int PendingIgnore(Game game)
        {
            StrongBox<int> box;
            return ignoreDepots.TryGetValue(game, out box) ? box.Value : -1;
        }

        /// <summary>
        /// Player.HistoryList holds one snapshot per round (phase * 5 + round - 1), the last one
        /// kept up to date during the round.
        /// </summary>
        static void SaveHistory(Game game, Player player)
        {
            int index = game.CurrentPhaseIndex * GameSize.RoundsPerPhase + game.CurrentRoundIndex - 1;
            if (index < 0)
                return;
            while (player.HistoryList.Count < index)
                player.HistoryList.Add(new History(player, game));
            if (player.HistoryList.Count == index)
                player.HistoryList.Add(new History(player, game));
            else
                player.HistoryList[index] = new History(player, game);
        }

        #endregion
    }
}
