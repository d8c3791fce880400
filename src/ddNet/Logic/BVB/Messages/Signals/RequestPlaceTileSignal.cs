/*
 * Signal placing a tile; the die, storage index and target field are copied into the message.
 */
namespace ddNet.Logic.BVB.Messages.Signals
{
    public class RequestPlaceTileSignal : BVBGameSignal
    {
        public int DieIndex { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TargetFieldId { get; set; }
    }
}
