namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// Snapshot of a player's counters, dice, goods and storage at the end of one round
    /// (Player.HistoryList is indexed by phase * 5 + round - 1).
    /// </summary>
    public class History
    {
        public int[] Dice { get; set; }
        public int Silverlings { get; set; }
        public int Workers { get; set; }
        public float Score { get; set; }
        public int[] TradegoodsTypes { get; set; }
        public int[] TradegoodsAmounts { get; set; }
        public int[] TileIDsStorage { get; set; }

        public History() { }

        public History(Player player, Game game)
        {
            Dice = (int[])player.Dice.Clone();
            Silverlings = player.Silverlings;
            Workers = player.Workers;
            Score = player.Score;
            TradegoodsTypes = (int[])player.TradegoodsTypes.Clone();
            TradegoodsAmounts = (int[])player.TradegoodsAmounts.Clone();
            TileIDsStorage = (int[])player.TileIDsStorage.Clone();
        }
    }
}
