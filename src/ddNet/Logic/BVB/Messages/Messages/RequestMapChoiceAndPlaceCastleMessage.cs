/*
 * Move message with the map choice flag and the castle's field id.
 */
using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    public class RequestMapChoiceAndPlaceCastleMessage : GameMessageBase
    {
        public bool OptionalMap { get; set; }
        public int CastlefieldId { get; set; }
    }
}
