/*
 * Signal with no members, used where a request needs no arguments.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    public class EmptySignal : IddNetSignal
    {
    }
}
