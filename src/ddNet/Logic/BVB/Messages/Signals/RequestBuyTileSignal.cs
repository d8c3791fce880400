/*
 * Signal a player sends to buy a tile; SignalToMessage copies all four values into
 * RequestBuyTileMessage.
 */
namespace ddNet.Logic.BVB.Messages.Signals
{
    public class RequestBuyTileSignal : BVBGameSignal
    {
        public int TileId { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TileStorageIndex { get; set; }
        public int TileSlotIndex { get; set; }
    }
}
