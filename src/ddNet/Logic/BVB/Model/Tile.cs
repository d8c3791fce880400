namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// One kind of tile of the tile set (Game.AllTiles is indexed by Id). Black tiles are the
    /// black-market versions, bought with silverlings.
    /// </summary>
    public class Tile
    {
        public int Id { get; set; }
        public FieldColor Color { get; set; }
        public bool Black { get; set; }
        public BuildingType BuildingType { get; set; }
        public AnimalType AnimalType { get; set; }
        public int AnimalCount { get; set; }
        public int KnowledgeType { get; set; }
    }
}
