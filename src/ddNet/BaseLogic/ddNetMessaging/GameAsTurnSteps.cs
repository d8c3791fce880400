using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.BaseLogic.ddNetMessaging
{
    /// <summary>
    /// A stored online game: the data it was created from and every move message since, in order.
    /// </summary>
    public class GameAsTurnSteps
    {
        public Guid GameId { get; set; }
        public IAdditionalGameData AdditionalGameData { get; set; }
        public List<ddNetMessageBase> TurnSteps { get; set; } = new List<ddNetMessageBase>();
    }
}
