/*
 * Signal taking a worker with one die, copied into RequestTakeWorkerMessage.
 */
namespace ddNet.Logic.BVB.Messages.Signals
{
    public class RequestTakeWorkerSignal : BVBGameSignal
    {
        public int DieIndex { get; set; }
    }
}
