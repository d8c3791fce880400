/*
 * Signal sending one chat message to the user with the given id.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    public class ChatToUserSignal : IddNetSignal
    {
        public Guid UserId { get; set; }
        public ChatThreadMessage Message { get; set; }

        /// <summary>
        /// Leaves both members at their defaults, so they can be filled afterwards.
        /// </summary>
        public ChatToUserSignal() { }

        public ChatToUserSignal(Guid userId, ChatThreadMessage message)
        {
            UserId = userId;
            Message = message;
        }
    }
}
