/*
 * Signal with the map choice and the castle field, copied into the matching message.
 */
namespace ddNet.Logic.BVB.Messages.Signals
{
    public class RequestMapChoiceAndPlaceCastleSignal : BVBGameSignal
    {
        public bool OptionalMap { get; set; }
        public int CastlefieldId { get; set; }
    }
}
