/*
 * Has no fields, so only the type of the request carries meaning.
 */
namespace ddNet.Logic.Base.ddNetApiCommands
{
    public class MergeKeySetRequestCommand
    {
    }
}
