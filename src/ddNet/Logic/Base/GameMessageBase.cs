using System;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.Logic.Base
{
    /// <summary>
    /// A message about one player's action in one game.
    /// </summary>
    public class GameMessageBase : ddNetMessageBase
    {
        public Guid GameId { get; set; }
        public Guid PlayerId { get; set; }
    }
}
