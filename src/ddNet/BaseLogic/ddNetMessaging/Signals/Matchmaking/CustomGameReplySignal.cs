/*
 * Signal answering a custom game, identified by its id, with Accept giving yes or no. The empty
 * constructor leaves Accept false, which means no.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking
{
    public class CustomGameReplySignal : IddNetSignal
    {
        public bool Accept { get; set; }
        public Guid GameId { get; set; }

        public CustomGameReplySignal() { }

        public CustomGameReplySignal(bool accept, Guid gameId)
        {
            Accept = accept;
            GameId = gameId;
        }
    }
}
