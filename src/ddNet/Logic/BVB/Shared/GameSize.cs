namespace ddNet.Logic.BVB.Shared
{
    /// <summary>
    /// Sizes of the game that the model, the rules and the screens share.
    /// </summary>
    public static class GameSize
    {
        public const int Phases = 5;
        public const int RoundsPerPhase = 5;
        public const int Depots = 6;
        public const int DepotSlots = 4;
        public const int CentralDepotSlots = 8;
        public const int ShipTrackLevels = 7;
        public const int Colors = 6;
        public const int GoodsTypes = 6;
        public const int GoodsSlots = 3;
        public const int Dice = 2;
    }
}
