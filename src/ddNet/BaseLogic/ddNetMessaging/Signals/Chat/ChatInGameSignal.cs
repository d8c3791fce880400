/*
 * Signal carrying one chat message posted inside the game with this id.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    public class ChatInGameSignal : IddNetSignal
    {
        public Guid GameId { get; set; }
        public ChatThreadMessage ChatThreadMessage { get; set; }
    }
}
