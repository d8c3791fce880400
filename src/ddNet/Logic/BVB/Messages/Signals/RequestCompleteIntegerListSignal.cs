/*
 * Signal with a list of ints; conversion passes this same list object on.
 */
using System.Collections.Generic;

namespace ddNet.Logic.BVB.Messages.Signals
{
    public class RequestCompleteIntegerListSignal : BVBGameSignal
    {
        public List<int> List { get; set; } = new List<int>();
    }
}
