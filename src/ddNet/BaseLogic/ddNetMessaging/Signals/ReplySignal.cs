namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    /// <summary>
    /// An answer of the server; Error is set when the call failed.
    /// </summary>
    public class ReplySignal : IddNetSignal
    {
        public string Error { get; set; }
    }
}
