using System;
using System.Collections.Generic;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// A finished game as kept for watching again: who played, when, the setup it was created
    /// from and its moves in the order the server received them.
    /// </summary>
    public class GameReplayData
    {
        public class ReplayPlayer
        {
            public string Name { get; set; }
            public string ProfilePic { get; set; }
        }

        public Guid GameId { get; set; }
        public int Version { get; set; }
        public List<Guid> PlayerOrder { get; set; } = new List<Guid>();
        public Dictionary<Guid, ReplayPlayer> PlayerDict { get; set; } = new Dictionary<Guid, ReplayPlayer>();
        public DateTime GameStartTime { get; set; }
        public DateTime GameEndTime { get; set; }
        public IAdditionalGameData AdditionalGameData { get; set; }
        public List<ddNetMessageBase> TurnSteps { get; set; } = new List<ddNetMessageBase>();
    }
}
