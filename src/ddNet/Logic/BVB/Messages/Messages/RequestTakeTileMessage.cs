/*
 * Move message taking a tile: the die, the source depot, the tile id, and the player's storage and
 * slot indices.
 */
using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    public class RequestTakeTileMessage : GameMessageBase
    {
        public int DieIndex { get; set; }
        public int TileDepotIndex { get; set; }
        public int TileId { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TileSlotIndex { get; set; }
    }
}
