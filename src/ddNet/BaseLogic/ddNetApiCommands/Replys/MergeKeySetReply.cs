/*
 * Reply carrying one account name and key pair, null until set.
 */
namespace ddNet.BaseLogic.ddNetApiCommands.Replys
{
    public class MergeKeySetReply
    {
        public AccountMergeKeySet AccountMergeKeySet { get; set; }
    }
}
