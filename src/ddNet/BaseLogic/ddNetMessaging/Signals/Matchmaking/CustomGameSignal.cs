using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking
{
    /// <summary>
    /// Creates a custom game of the sender with the invited friends; it starts when they accept.
    /// </summary>
    public class CustomGameSignal : IddNetSignal
    {
        public List<Guid> InvitedPlayers { get; set; } = new List<Guid>();
        public int TurnTimeInMinutes { get; set; }
        public IAdditionalGameData AdditionalGameData { get; set; }
    }
}
