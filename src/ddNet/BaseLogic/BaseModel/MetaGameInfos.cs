using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// Kind of game, whether it ended and the turn clock of each player.
    /// </summary>
    public class MetaGameInfos
    {
        public GameType GameType { get; set; }
        public bool GameEnded { get; set; }
        public TimeSpan TimeForTurn { get; set; }
        public DateTime NextTurnDueTime { get; set; } = DateTime.MaxValue;
        public Dictionary<Guid, DateTime> PlayerDueTimes { get; set; } = new Dictionary<Guid, DateTime>();
        public Dictionary<Guid, TimeSpan> PlayerTurnTimeQuotas { get; set; } = new Dictionary<Guid, TimeSpan>();

        public MetaGameInfos() { }

        public MetaGameInfos(MetaGameInfos other)
        {
            GameType = other.GameType;
            GameEnded = other.GameEnded;
            TimeForTurn = other.TimeForTurn;
            NextTurnDueTime = other.NextTurnDueTime;
            PlayerDueTimes = other.PlayerDueTimes == null ? null : new Dictionary<Guid, DateTime>(other.PlayerDueTimes);
            PlayerTurnTimeQuotas = other.PlayerTurnTimeQuotas == null ? null : new Dictionary<Guid, TimeSpan>(other.PlayerTurnTimeQuotas);
        }
    }
}
