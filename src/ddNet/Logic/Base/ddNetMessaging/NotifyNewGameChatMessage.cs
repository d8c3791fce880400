using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;

namespace ddNet.Logic.Base.ddNetMessaging
{
    /// <summary>
    /// A chat line that the player PlayerId sent in the game GameId, for the game's other seats.
    /// </summary>
    public class NotifyNewGameChatMessage : GameMessageBase
    {
        public ChatThreadMessage Msg { get; set; }
    }
}
