namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// Everything sent to the server or answered by it.
    /// </summary>
    public interface IddNetSignal
    {
    }
}
