using System;

namespace ddNetMessaging.Signals
{
    /// <summary>
    /// A message pushed by the server: its full type name (resolved on the client in the messages
    /// assembly of the connection) and its JSON.
    /// </summary>
    public class StreamMessageEnvelope
    {
        public Guid Id { get; set; }
        public string Type { get; set; }
        public bool Priority { get; set; }
        public string Json { get; set; }
    }
}
