/*
 * Pairs an account name with a key, as two plain strings.
 */
namespace ddNet.BaseLogic.ddNetApiCommands.Replys
{
    public class AccountMergeKeySet
    {
        public string AccountName { get; set; }
        public string Key { get; set; }
    }
}
