// Stand-in for BestHTTP's request states.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}
