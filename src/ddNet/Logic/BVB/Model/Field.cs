namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// One field of a player's map. Id is its index in PlayerMap.Fields, DieNumber the die value
    /// (0..5, shown as 1..6) needed to place a tile on it, TileId -1 while empty.
    /// </summary>
    public class Field
    {
        public int Id { get; set; }
        public FieldColor FieldColor { get; set; }
        public int DieNumber { get; set; }
        public int RegionId { get; set; }
        public int TileId { get; set; } = -1;
        public int PlacedRoundIndex { get; set; } = -1;

        public Field() { }

        public Field(Field other)
        {
            Id = other.Id;
            FieldColor = other.FieldColor;
            DieNumber = other.DieNumber;
            RegionId = other.RegionId;
            TileId = other.TileId;
            PlacedRoundIndex = other.PlacedRoundIndex;
        }
    }
}
