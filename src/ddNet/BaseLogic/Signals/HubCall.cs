using System;

namespace ddNet.BaseLogic.Signals
{
    /// <summary>
    /// One call of a server hub method: the signal goes to Hub.Method, the answer comes back as a
    /// HubReply.
    /// </summary>
    public class HubCall
    {
        public string Hub { get; set; }
        public string Method { get; set; }
        public Guid RequestId { get; set; }
        public string GamePrefix { get; set; }
        public object Signal { get; set; }
    }
}
