/*
 * Signal carrying one int, copied unchanged into RequestCompleteIntegerMessage.
 */
namespace ddNet.Logic.BVB.Messages.Signals
{
    public class RequestCompleteIntegerSignal : BVBGameSignal
    {
        public int Integer { get; set; }
    }
}
