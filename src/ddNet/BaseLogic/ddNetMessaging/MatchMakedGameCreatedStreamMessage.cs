/*
 * Stream message carrying the id of a newly created matched game.
 */
using System;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.BaseLogic.ddNetMessaging
{
    public class MatchMakedGameCreatedStreamMessage : ddNetMessageBase
    {
        public Guid GameId { get; set; }
    }
}
