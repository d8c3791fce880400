/*
 * Stream message naming, by id, the game that is to start.
 */
using System;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.BaseLogic.ddNetMessaging.MatchMaking
{
    public class StartGameStreamMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }
    }
}
