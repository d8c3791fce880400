using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    /// <summary>
    /// The player's time ran out or they surrendered: the AI plays their seat from now on.
    /// </summary>
    public class NotifyAiTakeOverMessage : GameMessageBase
    {
    }
}
