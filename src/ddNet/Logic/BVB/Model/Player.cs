/*
 * Keeps the whole state of one seat and offers two helpers over it. The copy constructor clones
 * every array and list and copies the map through PlayerMap's own copy constructor, so a copy can
 * be changed without touching its source. ScorePlayer combines the points with the map and the
 * game's ship track into one sortable number.
 */
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Shared;

namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// One seat: counters, the two dice (values 0..5, shown as 1..6), three goods slots (type -1 =
    /// empty), three storage slots (tile id -1 = empty), knowledge (numbers 1..26 = tile id - 21),
    /// completion bonuses and the home board (null until chosen).
    /// </summary>
    public class Player : IBasePlayer<Player, Statistics>
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }

        public int Silverlings { get; set; }
        public int Workers { get; set; }
        public float Score { get; set; }

        public int[] Dice { get; set; } = new int[GameSize.Dice];
        public bool[] DiceAvailable { get; set; } = new bool[GameSize.Dice];
        public bool UsedSilverlings { get; set; }

        /// <summary>
        /// Three goods slots, each -1 while empty; TradegoodsAmounts holds the count for the slot
        /// with the same index.
        /// </summary>
        public int[] TradegoodsTypes { get; set; } = { -1, -1, -1 };
        public int[] TradegoodsAmounts { get; set; } = new int[GameSize.GoodsSlots];
        /// <summary>
        /// Indexed by goods type, not by goods slot.
        /// </summary>
        public int[] SoldgoodsAmounts { get; set; } = new int[GameSize.GoodsTypes];
        public int[] TileIDsStorage { get; set; } = { -1, -1, -1 };

        public List<int> CollectedKnowledge { get; set; } = new List<int>();
        public List<FieldColor> BigBonuses { get; set; } = new List<FieldColor>();
        public List<FieldColor> SmallBonuses { get; set; } = new List<FieldColor>();

        public PlayerMap Map { get; set; }
        /// <summary>
        /// Defaults to the first entry of BoardData.OptionalMapIds, read when the player object is
        /// constructed.
        /// </summary>
        public int OptionalMapID { get; set; } = BoardData.OptionalMapIds[0];

        public List<History> HistoryList { get; set; } = new List<History>();
        public bool DroppedOut { get; set; }

        public Player() { }

        public Player(Guid id, string name, string imageUrl)
        {
            Id = id;
            Name = name;
            ImageUrl = imageUrl;
        }

        public Player(Player other)
        {
            Id = other.Id;
            Name = other.Name;
            ImageUrl = other.ImageUrl;
            Silverlings = other.Silverlings;
            Workers = other.Workers;
            Score = other.Score;
            Dice = (int[])other.Dice.Clone();
            DiceAvailable = (bool[])other.DiceAvailable.Clone();
            UsedSilverlings = other.UsedSilverlings;
            TradegoodsTypes = (int[])other.TradegoodsTypes.Clone();
            TradegoodsAmounts = (int[])other.TradegoodsAmounts.Clone();
            SoldgoodsAmounts = (int[])other.SoldgoodsAmounts.Clone();
            TileIDsStorage = (int[])other.TileIDsStorage.Clone();
            CollectedKnowledge = new List<int>(other.CollectedKnowledge);
            BigBonuses = new List<FieldColor>(other.BigBonuses);
            SmallBonuses = new List<FieldColor>(other.SmallBonuses);
            // A seat without a map copies as null; otherwise PlayerMap's copy constructor makes a
            // separate map.
            Map = other.Map == null ? null : new PlayerMap(other.Map);
            OptionalMapID = other.OptionalMapID;
            HistoryList = new List<History>(other.HistoryList);
            DroppedOut = other.DroppedOut;
        }

        public bool HasAvailableDice()
        {
            // Looks only at entries 0 and 1, so a third entry in DiceAvailable never counts, and
            // the array needs at least two entries.
            return DiceAvailable[0] || DiceAvailable[1];
        }

        /// <summary>
        /// Score for ranking: the points, then fewer empty fields, then the place on the ship track
        /// (higher level, then higher in the stack) as fractions that only break ties.
        /// </summary>
        public float ScorePlayer(Game game)
        {
            // Counts the fields that hold a tile and skips null cells; a seat with no map counts
            // zero.
            int filled = 0;
            if (Map != null)
            {
                foreach (var field in Map.Fields)
                {
                    if (field != null && field.TileId != -1)
                        filled++;
                }
            }

            int ship = 0;
            // If the id appears on several levels, the last level scanned wins; the position is
            // level * 4 plus the index in that level's list, so level 2 at index 1 gives 9.
            for (int level = 0; level < game.ShipTrack.Count; level++)
            {
                int index = game.ShipTrack[level].IndexOf(Id);
                if (index >= 0)
                    ship = level * 4 + index;
            }

            // Example: 30 points, 12 filled fields and position 9 give 30 + 0.12 + 0.0009 =
            // 30.1209; the points decide first while the filled count and the position both stay
            // under 100.
            return Score + filled * 0.01f + ship * 0.0001f;
        }
    }
}
