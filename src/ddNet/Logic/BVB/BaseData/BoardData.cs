using System.Collections.Generic;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Shared;

namespace ddNet.Logic.BVB.BaseData
{
    /// <summary>
    /// The game's content: the home board layouts and the tile set the depots are filled from.
    /// A layout is 7 rows of 7 characters (see PlayerMap for the grid): C castle, S ship, M mine,
    /// B building, K knowledge, P pasture, '.' no field; beside it the die value (1..6) printed on
    /// each field. Connected fields of one colour form a region. Map 1 is the standard map A, the
    /// others are the optional maps B.
    /// </summary>
    public static class BoardData
    {
        static readonly Dictionary<int, string[]> MapColors = new Dictionary<int, string[]>
        {
            { 1, new[] { "CBBS...", "PBKSS..", "PPMBSK.", "PPKCSKK", ".MBBKPP", "..BPCPP", "...MBBM" } },
            { 2, new[] { "KKSP...", "CBSPP..", "BBMKPP.", "MBPCSSK", ".KPBSBB", "..SCKMB", "...PBBB" } },
            { 3, new[] { "SSBM...", "KPPBC..", "KPMBBS.", "KSBCPPS", ".MSBKPP", "..PPCKM", "...BBKK" } },
        };

        static readonly Dictionary<int, string[]> MapDice = new Dictionary<int, string[]>
        {
            { 1, new[] { "1234...", "56123..", "345412.", "1234561", ".612345", "..56123", "...4561" } },
            { 2, new[] { "4624...", "35135..", "246246.", "1351351", ".246246", "..35135", "...4624" } },
            { 3, new[] { "2345...", "45612..", "612345.", "2345612", ".561234", "..23456", "...5612" } },
        };

        public const int StandardMapId = 1;

        public static readonly int[] OptionalMapIds = { 2, 3 };

        // Tile ids: 0/1 castle, 2/3 ship, 4/5 mine (even normal, odd black), 6..13 buildings and
        // 14..21 their black versions, 22..47 knowledge 1..26, 48..59 pastures and 60..67 black
        // pastures.
        static readonly BuildingType[] Buildings = { BuildingType.Warehouse, BuildingType.Carpenter, BuildingType.Church, BuildingType.Market, BuildingType.Bank, BuildingType.BoardingHouse, BuildingType.CityHall, BuildingType.Tower };
        static readonly AnimalType[] Animals = { AnimalType.Wild_Boar, AnimalType.Sheep, AnimalType.Goat, AnimalType.Cow };
        static readonly int[] BlackKnowledge = { 28, 33, 35, 36, 45, 46 };

        // How many of each tile the supply holds: { first id, last id, count of each }.
        static readonly int[,] TileCounts =
        {
            { 0, 0, 12 }, { 1, 1, 3 }, { 2, 2, 20 }, { 3, 3, 4 }, { 4, 4, 12 }, { 5, 5, 3 },
            { 6, 13, 5 }, { 14, 21, 1 }, { 22, 47, 1 }, { 48, 59, 2 }, { 60, 67, 2 },
        };

        public const int GoodsPerType = 8;

        static Tile[] tiles;

        public static Tile[] Tiles
        {
            get
            {
                if (tiles == null)
                    tiles = CreateTiles();
                return tiles;
            }
        }

        static Tile[] CreateTiles()
        {
            var list = new Tile[68];
            for (int id = 0; id < 6; id++)
                list[id] = new Tile { Id = id, Color = id < 2 ? FieldColor.Castle : id < 4 ? FieldColor.Ship : FieldColor.Mine, Black = id % 2 == 1 };
            for (int i = 0; i < 16; i++)
                list[6 + i] = new Tile { Id = 6 + i, Color = FieldColor.Building, BuildingType = Buildings[i % 8], Black = i >= 8 };
            for (int k = 1; k <= 26; k++)
                list[21 + k] = new Tile { Id = 21 + k, Color = FieldColor.Knowledge, KnowledgeType = k, Black = System.Array.IndexOf(BlackKnowledge, 21 + k) >= 0 };
            for (int i = 0; i < 12; i++)
                list[48 + i] = new Tile { Id = 48 + i, Color = FieldColor.Pasture, AnimalType = Animals[i / 3], AnimalCount = 2 + i % 3 };
            for (int i = 0; i < 8; i++)
                list[60 + i] = new Tile { Id = 60 + i, Color = FieldColor.Pasture, AnimalType = Animals[i / 2], AnimalCount = 3 + i % 2, Black = true };
            return list;
        }

        /// <summary>
        /// The supply of normal (black == false) or black tiles of one colour, each id as often as
        /// the set holds it.
        /// </summary>
        public static List<int> TilePool(FieldColor color, bool black)
        {
            var pool = new List<int>();
            for (int row = 0; row < TileCounts.GetLength(0); row++)
            {
                for (int id = TileCounts[row, 0]; id <= TileCounts[row, 1]; id++)
                {
                    if (Tiles[id].Color != color || Tiles[id].Black != black)
                        continue;
                    for (int n = 0; n < TileCounts[row, 2]; n++)
                        pool.Add(id);
                }
            }
            return pool;
        }

        public static List<int> BlackTilePool()
        {
            var pool = new List<int>();
            for (int c = 0; c < GameSize.Colors; c++)
                pool.AddRange(TilePool((FieldColor)c, true));
            return pool;
        }

        public static List<int> GoodsPool()
        {
            var pool = new List<int>();
            for (int type = 0; type < GameSize.GoodsTypes; type++)
                for (int n = 0; n < GoodsPerType; n++)
                    pool.Add(type);
            return pool;
        }

        public static bool HasMap(int mapId)
        {
            return MapColors.ContainsKey(mapId);
        }

        /// <summary>
        /// The empty fields of a map (null where the grid has no field), regions numbered in grid
        /// order.
        /// </summary>
        public static Field[] CreateFields(int mapId)
        {
            var colors = MapColors[mapId];
            var dice = MapDice[mapId];
            int w = PlayerMap.Width;
            var fields = new Field[w * w];
            for (int i = 0; i < fields.Length; i++)
            {
                char c = colors[i / w][i % w];
                if (c == '.')
                    continue;
                fields[i] = new Field { Id = i, FieldColor = ColorOf(c), DieNumber = dice[i / w][i % w] - '1', RegionId = -1 };
            }

            var map = new PlayerMap { Fields = fields };
            int region = 0;
            foreach (var start in fields)
            {
                if (start == null || start.RegionId != -1)
                    continue;
                var open = new Stack<Field>();
                start.RegionId = region;
                open.Push(start);
                while (open.Count > 0)
                {
                    foreach (var n in map.Neighbours(open.Pop().Id))
                    {
                        if (fields[n].RegionId == -1 && fields[n].FieldColor == start.FieldColor)
                        {
                            fields[n].RegionId = region;
                            open.Push(fields[n]);
                        }
                    }
                }
                region++;
            }
            return fields;
        }

        static FieldColor ColorOf(char c)
        {
            switch (c)
            {
                case 'C': return FieldColor.Castle;
                case 'S': return FieldColor.Ship;
                case 'M': return FieldColor.Mine;
                case 'B': return FieldColor.Building;
                case 'K': return FieldColor.Knowledge;
                default: return FieldColor.Pasture;
            }
        }
    }
}
