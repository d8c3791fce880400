// Stand-in for the game server's rules controller: the plain rules that the controller, the AI and the screens share.
using System;
using System.Collections.Generic;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Shared;

namespace ddNet.Logic.BVB.Controller
{
    /// <summary>
    /// Rules of single pieces: maps, the workers needed to turn a die into another value (one per
    /// step, 6 wraps to 1), where a tile may be placed and how goods move from a depot to a player.
    /// </summary>
    public static class GameComponentController
    {
        public const int WorkersPerTakeWorker = 2;
        public const int SilverlingsPerBuy = 2;
        public const int DuplicateBuildingKnowledge = 1;
        public const int BuyFromDepotKnowledge = 6;

        public static PlayerMap CreateMap(int mapId)
        {
            return new PlayerMap(mapId);
        }

        public static int DieSteps(int die, int target)
        {
            int d = Math.Abs(die - target) % 6;
            return Math.Min(d, 6 - d);
        }

        public static int GetGoodsWorkersReq(int die, int goodType, Player player, Game game)
        {
            return DieSteps(die, goodType);
        }

        public static int GetTakeTileWorkersReq(int die, int depot, Player player, Game game)
        {
            return DieSteps(die, depot);
        }

        public static int GetPlaceWorkerTileReq(int die, int fieldDie, FieldColor color, Player player)
        {
            return DieSteps(die, fieldDie);
        }

        /// <summary>
        /// The building and its black twin (ids 6..13 and 14..21) may stand only once in a region,
        /// unless the player holds knowledge 1.
        /// </summary>
        public static bool BuildingInRegion(PlayerMap map, int regionId, int tileId)
        {
            int twin = tileId < 14 ? tileId + 8 : tileId - 8;
            foreach (var id in map.Regions[regionId].FieldIds)
            {
                int placed = map.Fields[id].TileId;
                if (placed == tileId || placed == twin)
                    return true;
            }
            return false;
        }

        public static bool CanPlaceTile(Player player, int tileId, int fieldId)
        {
            var map = player.Map;
            if (map == null || tileId < 0 || tileId >= BoardData.Tiles.Length || fieldId < 0 || fieldId >= map.Fields.Length || map.Fields[fieldId] == null)
                return false;
            var field = map.Fields[fieldId];
            var tile = BoardData.Tiles[tileId];
            if (field.TileId != -1 || tile.Color != field.FieldColor || !map.ReachableFieldIds.Contains(fieldId))
                return false;
            return tile.Color != FieldColor.Building || player.CollectedKnowledge.Contains(DuplicateBuildingKnowledge) || !BuildingInRegion(map, field.RegionId, tileId);
        }

        public static List<int> PlaceableFields(Player player, int tileId)
        {
            var fields = new List<int>();
            if (player.Map == null || tileId == -1)
                return fields;
            foreach (var id in player.Map.ReachableFieldIds)
            {
                if (CanPlaceTile(player, tileId, id))
                    fields.Add(id);
            }
            return fields;
        }

        public static bool AnyPlaceableTile(Player player)
        {
            foreach (var tileId in player.TileIDsStorage)
            {
                if (PlaceableFields(player, tileId).Count > 0)
                    return true;
            }
            return false;
        }

        public static int FreeGoodsSlots(Player player)
        {
            int free = 0;
            for (int i = 0; i < GameSize.GoodsSlots; i++)
            {
                if (player.TradegoodsAmounts[i] <= 0)
                    free++;
            }
            return free;
        }

        /// <summary>
        /// Goods types lying in the depot that the player holds no slot for.
        /// </summary>
        public static List<int> NewGoodsTypes(Game game, Player player, int depot)
        {
            var types = new List<int>();
            for (int type = 0; type < GameSize.GoodsTypes; type++)
            {
                if (game.GoodsDepots[depot, type] > 0 && SlotOf(player, type) == -1)
                    types.Add(type);
            }
            return types;
        }

        public static int GoodsToIgnore(Game game, Player player, int depot)
        {
            return Math.Max(0, NewGoodsTypes(game, player, depot).Count - FreeGoodsSlots(player));
        }

        public static int GoodsInDepot(Game game, int depot)
        {
            int count = 0;
            for (int type = 0; type < GameSize.GoodsTypes; type++)
                count += game.GoodsDepots[depot, type];
            return count;
        }

        /// <summary>
        /// Depots 0..5 lie on a ring; a limited goods take may only use a neighbour of the depot
        /// taken from before.
        /// </summary>
        public static bool IsNeighbourDepot(int depot, int previous)
        {
            return DieSteps(depot, previous) == 1;
        }

        static int SlotOf(Player player, int type)
        {
            for (int i = 0; i < GameSize.GoodsSlots; i++)
            {
                if (player.TradegoodsAmounts[i] > 0 && player.TradegoodsTypes[i] == type)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Moves every good of the depot, except the ignored types, to the player's slots; returns
        /// one entry per good moved (its type). Goods that find no slot stay in the depot.
        /// </summary>
        public static List<int> TransferGoods(Game game, Player player, int depot, List<int> ignore)
        {
            var added = new List<int>();
            for (int type = 0; type < GameSize.GoodsTypes; type++)
            {
                int amount = game.GoodsDepots[depot, type];
                if (amount <= 0 || (ignore != null && ignore.Contains(type)))
                    continue;
                int slot = SlotOf(player, type);
                if (slot == -1)
                {
                    for (int i = 0; i < GameSize.GoodsSlots && slot == -1; i++)
                    {
                        if (player.TradegoodsAmounts[i] <= 0)
                            slot = i;
                    }
                }
                if (slot == -1)
                    continue;
                player.TradegoodsTypes[slot] = type;
                player.TradegoodsAmounts[slot] += amount;
                game.GoodsDepots[depot, type] = 0;
                for (int n = 0; n < amount; n++)
                    added.Add(type);
            }
            return added;
        }

        public static int RegionPoints(int size, int phaseIndex)
        {
            int[] phaseBonus = { 10, 8, 6, 4, 2 };
            return size * (size + 1) / 2 + phaseBonus[Math.Max(0, Math.Min(phaseIndex, phaseBonus.Length - 1))];
        }

        public static bool ColorCompleted(PlayerMap map, FieldColor color)
        {
            foreach (var region in map.Regions.Values)
            {
                if (region.Color == color && !region.Completed)
                    return false;
            }
            return true;
        }
    }
}
