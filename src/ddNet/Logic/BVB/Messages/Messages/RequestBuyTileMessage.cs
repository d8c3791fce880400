/*
 * Move message to buy a tile, with the same four indices as RequestBuyTileSignal; the game and
 * player ids come from the base.
 */
using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    public class RequestBuyTileMessage : GameMessageBase
    {
        public int TileId { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TileStorageIndex { get; set; }
        public int TileSlotIndex { get; set; }
    }
}
