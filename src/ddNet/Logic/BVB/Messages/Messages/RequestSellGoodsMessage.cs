/*
 * Move message selling goods, naming the die and the goods storage index.
 */
using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    public class RequestSellGoodsMessage : GameMessageBase
    {
        public int DieIndex { get; set; }
        public int GoodsStorageIndex { get; set; }
    }
}
