/*
 * Move message placing a tile: which die, which storage slot and which target field.
 */
using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    public class RequestPlaceTileMessage : GameMessageBase
    {
        public int DieIndex { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TargetFieldId { get; set; }
    }
}
