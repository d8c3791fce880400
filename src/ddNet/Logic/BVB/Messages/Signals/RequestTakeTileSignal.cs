/*
 * Signal taking a tile; all five indices and ids go into RequestTakeTileMessage under the same
 * names.
 */
namespace ddNet.Logic.BVB.Messages.Signals
{
    public class RequestTakeTileSignal : BVBGameSignal
    {
        public int DieIndex { get; set; }
        public int TileDepotIndex { get; set; }
        public int TileId { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TileSlotIndex { get; set; }
    }
}
