/*
 * Move message taking a worker, naming only the die used.
 */
using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    public class RequestTakeWorkerMessage : GameMessageBase
    {
        public int DieIndex { get; set; }
    }
}
