using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.MatchMaking;

namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// What a game is created from: with the same values GameLogicController.CreateNewGame gives
    /// the same starting state, so online and saved games are rebuilt from it.
    /// </summary>
    public class BVBAdditionalData : IAdditionalGameData
    {
        public SetupRule SetupRule { get; set; }
        public int RandomSeed { get; set; }
        public GameType GameType { get; set; }
        public Guid GameId { get; set; }
        public int TurnTimeInMinutes { get; set; }
        public List<PlayerIdNamePic> SortedPlayerNamePairs { get; set; }
        public Dictionary<Guid, DateTime> PlayerDueTimes { get; set; }
    }
}
