// Stand-in for the game server's AI: lists the moves the rules allow in each situation.
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Shared;

namespace ddNet.Logic.BVB.AI.Move.BVB_Moves
{
    /// <summary>
    /// The moves an AI seat may answer each Interaction* with, checked by the same rules the
    /// controller applies, each with a plain estimate of its worth.
    /// </summary>
    public static class MoveGenerator
    {
        public static List<BVBMove> MapMoves(Game game, Player player)
        {
            var moves = new List<BVBMove>();
            foreach (bool optional in new[] { false, true })
            {
                if (game.SetupRule == SetupRule.OneMap && !optional)
                    continue;
                var map = GameComponentController.CreateMap(optional ? player.OptionalMapID : BoardData.StandardMapId);
                foreach (var field in map.Fields.Where(f => f != null && f.FieldColor == FieldColor.Castle))
                    moves.Add(new BVBMove(BVBMove.MoveType.MapChoice, -Math.Abs(field.Id / PlayerMap.Width - 3) - Math.Abs(field.Id % PlayerMap.Width - 3), optional ? 1 : 0, field.Id));
            }
            return moves;
        }

        /// <summary>
        /// Die actions for each unused die (or one action of any number for the castle's bonus),
        /// and buying a tile for silverlings.
        /// </summary>
        public static List<BVBMove> TurnMoves(Game game, Player player, bool castle)
        {
            var moves = new List<BVBMove>();
            var dice = castle ? new List<int> { -1 } : Enumerable.Range(0, player.DiceAvailable.Length).Where(d => player.DiceAvailable[d]).ToList();
            foreach (int d in dice)
            {
                Func<int, int> workers = target => d == -1 ? 0 : GameComponentController.DieSteps(player.Dice[d], target);
                moves.Add(new BVBMove(BVBMove.MoveType.TakeWorker, 0.5f, d));
                for (int slot = 0; slot < GameSize.GoodsSlots; slot++)
                {
                    if (player.TradegoodsAmounts[slot] > 0 && workers(player.TradegoodsTypes[slot]) <= player.Workers)
                        moves.Add(new BVBMove(BVBMove.MoveType.SellGoods, player.TradegoodsAmounts[slot] * 1.5f - workers(player.TradegoodsTypes[slot]) * 0.3f, d, slot));
                }
                for (int depot = 0; depot < GameSize.Depots; depot++)
                {
                    if (workers(depot) > player.Workers)
                        continue;
                    var tiles = game.TileDepots[depot].TileIDs;
                    for (int slot = 0; slot < tiles.Length; slot++)
                    {
                        if (tiles[slot] != -1)
                            moves.Add(TakeTileMove(player, d, depot, tiles[slot], slot, -workers(depot) * 0.3f));
                    }
                }
                for (int storage = 0; storage < 3; storage++)
                {
                    foreach (int field in GameComponentController.PlaceableFields(player, player.TileIDsStorage[storage]))
                    {
                        int need = workers(player.Map.Fields[field].DieNumber);
                        if (need <= player.Workers)
                            moves.Add(new BVBMove(BVBMove.MoveType.PlaceTile, PlaceValue(player, field) - need * 0.3f, d, storage, field));
                    }
                }
            }
            if (!castle && !player.UsedSilverlings && player.Silverlings >= GameComponentController.SilverlingsPerBuy)
            {
                var central = game.CentralDepot.TileIDs;
                for (int slot = 0; slot < central.Length; slot++)
                {
                    if (central[slot] != -1)
                        moves.Add(new BVBMove(BVBMove.MoveType.BuyTile, Worth(player, central[slot]) - 0.5f, central[slot], FreeStorage(player), -1, slot));
                }
                for (int depot = 0; depot < GameSize.Depots && player.CollectedKnowledge.Contains(GameComponentController.BuyFromDepotKnowledge); depot++)
                {
                    var tiles = game.TileDepots[depot].TileIDs;
                    for (int slot = 0; slot < tiles.Length; slot++)
                    {
                        if (tiles[slot] != -1)
                            moves.Add(new BVBMove(BVBMove.MoveType.BuyTile, Worth(player, tiles[slot]) - 1f, tiles[slot], FreeStorage(player), depot, slot));
                    }
                }
            }
            return moves;
        }

        public static List<BVBMove> TakeTileFreelyMoves(Game game, Player player, List<FieldColor> allowedColors)
        {
            var moves = new List<BVBMove>();
            for (int depot = 0; depot < GameSize.Depots; depot++)
            {
                var tiles = game.TileDepots[depot].TileIDs;
                for (int slot = 0; slot < tiles.Length; slot++)
                {
                    if (tiles[slot] != -1 && allowedColors.Contains(BoardData.Tiles[tiles[slot]].Color))
                        moves.Add(new BVBMove(BVBMove.MoveType.CompleteIntegerList, Worth(player, tiles[slot]), depot, tiles[slot], FreeStorage(player), slot));
                }
            }
            return moves;
        }

        public static List<BVBMove> PlaceTileFreelyMoves(Game game, Player player)
        {
            var moves = new List<BVBMove>();
            for (int storage = 0; storage < 3; storage++)
            {
                foreach (int field in GameComponentController.PlaceableFields(player, player.TileIDsStorage[storage]))
                    moves.Add(new BVBMove(BVBMove.MoveType.CompleteIntegerList, PlaceValue(player, field), storage, field));
            }
            return moves;
        }

        public static List<BVBMove> SellGoodsFreelyMoves(Player player)
        {
            return Enumerable.Range(0, GameSize.GoodsSlots).Where(slot => player.TradegoodsAmounts[slot] > 0)
                .Select(slot => new BVBMove(BVBMove.MoveType.CompleteInteger, player.TradegoodsAmounts[slot], slot)).ToList();
        }

        public static List<BVBMove> TakeGoodsMoves(Game game, Player player, bool limited, int previousDepot)
        {
            return Enumerable.Range(0, GameSize.Depots)
                .Where(d => GameComponentController.GoodsInDepot(game, d) > 0 && (!limited || previousDepot == -1 || GameComponentController.IsNeighbourDepot(d, previousDepot)))
                .Select(d => new BVBMove(BVBMove.MoveType.CompleteInteger, GameComponentController.GoodsInDepot(game, d), d)).ToList();
        }

        /// <summary>
        /// Leaves the new goods types with the fewest goods in the depot.
        /// </summary>
        public static List<BVBMove> GoodsToIgnoreMoves(Game game, Player player, int depot, int amountToIgnore)
        {
            var ignore = GameComponentController.NewGoodsTypes(game, player, depot).OrderBy(t => game.GoodsDepots[depot, t]).Take(amountToIgnore).ToArray();
            return new List<BVBMove> { new BVBMove(BVBMove.MoveType.CompleteIntegerList, 0, ignore) };
        }

        static BVBMove TakeTileMove(Player player, int die, int depot, int tileId, int slot, float value)
        {
            return new BVBMove(BVBMove.MoveType.TakeTile, Worth(player, tileId) + value, die, depot, tileId, FreeStorage(player), slot);
        }

        /// <summary>
        /// A storage slot for a new tile: an empty one, else the one whose tile fits nowhere.
        /// </summary>
        static int FreeStorage(Player player)
        {
            int empty = Array.IndexOf(player.TileIDsStorage, -1);
            if (empty != -1)
                return empty;
            for (int i = 0; i < 3; i++)
            {
                if (GameComponentController.PlaceableFields(player, player.TileIDsStorage[i]).Count == 0)
                    return i;
            }
            return 0;
        }

        static float Worth(Player player, int tileId)
        {
            bool full = Array.IndexOf(player.TileIDsStorage, -1) == -1;
            return (full ? 0.2f : 2f) + (GameComponentController.PlaceableFields(player, tileId).Count > 0 ? 1f : 0f);
        }

        static float PlaceValue(Player player, int fieldId)
        {
            var region = player.Map.Regions[player.Map.Fields[fieldId].RegionId];
            return 4f + (region.NumberCompleted + 1 >= region.RegionSize ? region.RegionSize : 0);
        }
    }
}
