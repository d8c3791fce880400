/*
 * Signal carrying a single Guid, set through the constructor or the property.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    public class GuidSignal : IddNetSignal
    {
        public Guid Guid { get; set; }

        public GuidSignal() { }

        public GuidSignal(Guid guid)
        {
            Guid = guid;
        }
    }
}
