/*
 * Move message carrying a single int, passed on unchanged to the rules.
 */
using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    public class RequestCompleteIntegerMessage : GameMessageBase
    {
        public int Integer { get; set; }
    }
}
