namespace ddNet.BaseLogic.Messaging.ddNetMessaging
{
    /// <summary>
    /// The server's answer to a HubCall: the reply signal, or the error that made it fail.
    /// </summary>
    public class HubReply
    {
        public bool Success { get; set; }
        public string Error { get; set; }
        public object Reply { get; set; }
    }
}
