/*
 * Move message carrying a list of ints, starting empty rather than null.
 */
using System.Collections.Generic;
using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    public class RequestCompleteIntegerListMessage : GameMessageBase
    {
        public List<int> List { get; set; } = new List<int>();
    }
}
