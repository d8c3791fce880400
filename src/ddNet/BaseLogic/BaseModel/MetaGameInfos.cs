using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// Kind of game, whether it ended, the turn clock of each player and, in a local game, the
    /// computer seats with the AI each plays with (its AIHolder prefab index: kind and level).
    /// </summary>
    public class MetaGameInfos
    {
        public GameType GameType { get; set; }
        public bool GameEnded { get; set; }
        public TimeSpan TimeForTurn { get; set; }
        public DateTime NextTurnDueTime { get; set; } = DateTime.MaxValue;
        public Dictionary<Guid, DateTime> PlayerDueTimes { get; set; } = new Dictionary<Guid, DateTime>();
        public Dictionary<Guid, TimeSpan> PlayerTurnTimeQuotas { get; set; } = new Dictionary<Guid, TimeSpan>();
        public Dictionary<Guid, int> AiLevels { get; set; } = new Dictionary<Guid, int>();

        public MetaGameInfos() { }

        public MetaGameInfos(MetaGameInfos other)
        {
            GameType = other.GameType;
            GameEnded = other.GameEnded;
            TimeForTurn = other.TimeForTurn;
            NextTurnDueTime = other.NextTurnDueTime;
            PlayerDueTimes = other.PlayerDueTimes == null ? null : new Dictionary<Guid, DateTime>(other.PlayerDueTimes);
            PlayerTurnTimeQuotas = other.PlayerTurnTimeQuotas == null ? null : new Dictionary<Guid, TimeSpan>(other.PlayerTurnTimeQuotas);
            AiLevels = other.AiLevels == null ? null : new Dictionary<Guid, int>(other.AiLevels);
        }
    }
}
