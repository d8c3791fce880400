/*
 * Signal selling goods with a die and a storage index, both copied on conversion.
 */
namespace ddNet.Logic.BVB.Messages.Signals
{
    public class RequestSellGoodsSignal : BVBGameSignal
    {
        public int DieIndex { get; set; }
        public int GoodsStorageIndex { get; set; }
    }
}
