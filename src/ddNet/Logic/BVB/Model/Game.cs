using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.Mechanics.Dice;
using Newtonsoft.Json;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.InitData;
using ddNet.Logic.BVB.Shared;

namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// The whole state of one game: seats and turn order, 5 phases (CurrentPhaseIndex 0..4) of 5
    /// rounds (CurrentRoundIndex 1..5, 0 before the first), six numbered depots (index = die value
    /// 0..5) with tile slots and goods per type (GoodsDepots[depot, goodType]), the black market
    /// (CentralDepot, 2 slots per player used), the goods waiting for the rounds of the phase
    /// (RoundGoods, -1 = none), the ship track (7 levels, the last in a list is on top), the
    /// completion bonuses per colour (first id big, second small), the supplies and the seeded
    /// random state. Plain data for Newtonsoft.Json; the rules controller changes it.
    /// </summary>
    public class Game : IBaseGame<Game, Player, Statistics>
    {
        public Guid Id { get; set; }
        public bool Copy { get; set; }
        public MetaGameInfos MetaGameInfos { get; set; } = new MetaGameInfos();
        public NetworkGameInfos NetworkGameInfos { get; set; }
        public SetupRule SetupRule { get; set; }
        public int RandomSeed { get; set; }
        public ulong RandomState { get; set; }

        public Dictionary<Guid, Player> Players { get; set; } = new Dictionary<Guid, Player>();
        public List<Guid> PlayerGuidsSorted { get; set; } = new List<Guid>();
        public List<Guid> PlayerOrder { get; set; } = new List<Guid>();
        public Guid CurrentPlayer { get; set; }
        public List<Guid> AwaitingInputFromPlayers { get; set; } = new List<Guid>();

        public GamePhase GamePhase { get; set; }
        public int CurrentPhaseIndex { get; set; }
        public int CurrentRoundIndex { get; set; }
        public RoundDescription RoundDescription { get; set; } = new RoundDescription();

        public int[] RoundGoods { get; set; }
        public int[,] GoodsDepots { get; set; }
        public TileDepot[] TileDepots { get; set; }
        public TileDepot CentralDepot { get; set; }
        public List<List<Guid>> ShipTrack { get; set; }
        public List<List<Guid>> CompletionBonuses { get; set; }

        public List<int> CastleTilePool { get; set; }
        public List<int> ShipTilePool { get; set; }
        public List<int> MineTilePool { get; set; }
        public List<int> BuildingTilePool { get; set; }
        public List<int> KnowledgeTilePool { get; set; }
        public List<int> PastureTilePool { get; set; }
        public List<int> BlackTilePool { get; set; }
        public List<int> GoodsPool { get; set; }

        /// <summary>
        /// The tile set, indexed by tile id (the same for every game).
        /// </summary>
        [JsonIgnore]
        public Tile[] AllTiles { get { return BoardData.Tiles; } }

        public Game() { }

        /// <summary>
        /// A new game before its first phase: the players in seat order (PlayerGuidsSorted, also
        /// the first turn order, all on level 0 of the ship track with the first player on top),
        /// empty depots and round goods, full supplies from BoardData. Each player gets the
        /// StartValues (silverlings, workers by seat, optional map id) and no map yet.
        /// </summary>
        public Game(Guid id, GameType gameType, int turnTimeMinutes, List<Player> players, SetupRule setupRule, int randomSeed)
        {
            Id = id;
            MetaGameInfos = new MetaGameInfos { GameType = gameType, TimeForTurn = TimeSpan.FromMinutes(turnTimeMinutes) };
            SetupRule = setupRule;
            RandomSeed = randomSeed;
            RandomState = DiceRandom.Seed(randomSeed);

            RoundGoods = new int[GameSize.RoundsPerPhase];
            for (int i = 0; i < RoundGoods.Length; i++)
                RoundGoods[i] = -1;
            GoodsDepots = new int[GameSize.Depots, GameSize.GoodsTypes];
            TileDepots = new TileDepot[GameSize.Depots];
            for (int i = 0; i < GameSize.Depots; i++)
                TileDepots[i] = new TileDepot(GameSize.DepotSlots);
            CentralDepot = new TileDepot(GameSize.CentralDepotSlots);
            ShipTrack = new List<List<Guid>>();
            for (int i = 0; i < GameSize.ShipTrackLevels; i++)
                ShipTrack.Add(new List<Guid>());
            CompletionBonuses = new List<List<Guid>>();
            for (int i = 0; i < GameSize.Colors; i++)
                CompletionBonuses.Add(new List<Guid>());

            CastleTilePool = BoardData.TilePool(FieldColor.Castle, false);
            ShipTilePool = BoardData.TilePool(FieldColor.Ship, false);
            MineTilePool = BoardData.TilePool(FieldColor.Mine, false);
            BuildingTilePool = BoardData.TilePool(FieldColor.Building, false);
            KnowledgeTilePool = BoardData.TilePool(FieldColor.Knowledge, false);
            PastureTilePool = BoardData.TilePool(FieldColor.Pasture, false);
            BlackTilePool = BoardData.BlackTilePool();
            GoodsPool = BoardData.GoodsPool();

            for (int seat = 0; seat < players.Count; seat++)
            {
                var player = players[seat];
                player.Silverlings = StartValues.Silverlings;
                player.Workers = StartValues.Workers(seat);
                player.OptionalMapID = StartValues.OptionalMapId(seat, setupRule, this);
                Players[player.Id] = player;
                PlayerGuidsSorted.Add(player.Id);
                ShipTrack[0].Insert(0, player.Id);
            }
            UpdatePlayerOrder();
            CurrentPlayer = PlayerOrder.Count > 0 ? PlayerOrder[0] : Guid.Empty;
        }

        public Game(Game other)
        {
            Id = other.Id;
            Copy = true;
            MetaGameInfos = other.MetaGameInfos == null ? null : new MetaGameInfos(other.MetaGameInfos);
            NetworkGameInfos = other.NetworkGameInfos == null ? null : new NetworkGameInfos(other.NetworkGameInfos);
            SetupRule = other.SetupRule;
            RandomSeed = other.RandomSeed;
            RandomState = other.RandomState;

            Players = new Dictionary<Guid, Player>();
            foreach (var pair in other.Players)
                Players[pair.Key] = new Player(pair.Value);
            PlayerGuidsSorted = new List<Guid>(other.PlayerGuidsSorted);
            PlayerOrder = new List<Guid>(other.PlayerOrder);
            CurrentPlayer = other.CurrentPlayer;
            AwaitingInputFromPlayers = new List<Guid>(other.AwaitingInputFromPlayers);

            GamePhase = other.GamePhase;
            CurrentPhaseIndex = other.CurrentPhaseIndex;
            CurrentRoundIndex = other.CurrentRoundIndex;
            RoundDescription = other.RoundDescription == null ? null : new RoundDescription(other.RoundDescription);

            RoundGoods = (int[])other.RoundGoods.Clone();
            GoodsDepots = (int[,])other.GoodsDepots.Clone();
            TileDepots = new TileDepot[other.TileDepots.Length];
            for (int i = 0; i < TileDepots.Length; i++)
                TileDepots[i] = new TileDepot(other.TileDepots[i]);
            CentralDepot = new TileDepot(other.CentralDepot);
            ShipTrack = CopyLists(other.ShipTrack);
            CompletionBonuses = CopyLists(other.CompletionBonuses);

            CastleTilePool = new List<int>(other.CastleTilePool);
            ShipTilePool = new List<int>(other.ShipTilePool);
            MineTilePool = new List<int>(other.MineTilePool);
            BuildingTilePool = new List<int>(other.BuildingTilePool);
            KnowledgeTilePool = new List<int>(other.KnowledgeTilePool);
            PastureTilePool = new List<int>(other.PastureTilePool);
            BlackTilePool = new List<int>(other.BlackTilePool);
            GoodsPool = new List<int>(other.GoodsPool);
        }

        static List<List<Guid>> CopyLists(List<List<Guid>> lists)
        {
            var copy = new List<List<Guid>>();
            foreach (var list in lists)
                copy.Add(new List<Guid>(list));
            return copy;
        }

        /// <summary>
        /// A seeded number in 0 .. maxExclusive - 1 (the state is part of the game, so a copy
        /// draws the same numbers).
        /// </summary>
        public int Random(int maxExclusive)
        {
            ulong state = RandomState;
            int value = DiceRandom.Next(ref state, maxExclusive);
            RandomState = state;
            return value;
        }

        public int RollDie()
        {
            return Random(6);
        }

        /// <summary>
        /// Takes a random normal tile from the supplies (all colours together); -1 when empty.
        /// </summary>
        public int DrawTile()
        {
            var pools = new[] { CastleTilePool, ShipTilePool, MineTilePool, BuildingTilePool, KnowledgeTilePool, PastureTilePool };
            int total = 0;
            foreach (var pool in pools)
                total += pool.Count;
            if (total == 0)
                return -1;
            int pick = Random(total);
            foreach (var pool in pools)
            {
                if (pick < pool.Count)
                    return Take(pool, pick);
                pick -= pool.Count;
            }
            return -1;
        }

        public int DrawBlackTile()
        {
            return BlackTilePool.Count == 0 ? -1 : Take(BlackTilePool, Random(BlackTilePool.Count));
        }

        public int DrawGood()
        {
            return GoodsPool.Count == 0 ? -1 : Take(GoodsPool, Random(GoodsPool.Count));
        }

        static int Take(List<int> pool, int index)
        {
            int value = pool[index];
            pool.RemoveAt(index);
            return value;
        }

        /// <summary>
        /// Turn order from the ship track: higher level first, on one level the top (last) first.
        /// </summary>
        public void UpdatePlayerOrder()
        {
            PlayerOrder = new List<Guid>();
            for (int level = ShipTrack.Count - 1; level >= 0; level--)
                for (int i = ShipTrack[level].Count - 1; i >= 0; i--)
                    PlayerOrder.Add(ShipTrack[level][i]);
        }

        /// <summary>
        /// Moves the player one level up the ship track (to the top of the stack there; the last
        /// level is the end); returns the new level.
        /// </summary>
        public int AdvanceOnShipTrack(Guid playerId)
        {
            int level = 0;
            for (int i = 0; i < ShipTrack.Count; i++)
            {
                if (ShipTrack[i].Remove(playerId))
                    level = i;
            }
            level = Math.Min(level + 1, ShipTrack.Count - 1);
            ShipTrack[level].Add(playerId);
            return level;
        }
    }
}
