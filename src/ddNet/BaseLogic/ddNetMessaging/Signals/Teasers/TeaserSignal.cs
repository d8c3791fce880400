using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Teasers
{
    /// <summary>
    /// Short news texts the server offers for the menus.
    /// </summary>
    public class TeaserSignal : ReplySignal
    {
        public List<string> Teasers { get; set; } = new List<string>();
    }
}
