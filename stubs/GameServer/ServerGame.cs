// Stand-in for the game's server: an online game, its state, moves, chat and seats.
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.Logic.Base.ddNetMessaging;
using ddNet.Logic.BVB.Model;

namespace GameServer
{
    /// <summary>
    /// Plain state of one online game; IsEnded reads Game's ended flag, so needs Game set.
    /// </summary>
    public class ServerGame
    {
        public Guid Id;
        public string Prefix;
        public Game Game;
        public BVBAdditionalData AdditionalData;
        public DateTime Created = DateTime.UtcNow;
        public DateTime Ended;
        public bool Started;
        public Guid InvitedBy;
        public readonly List<Guid> Players = new List<Guid>();
        public readonly HashSet<Guid> AiPlayers = new HashSet<Guid>();
        /// <summary>The players whose turn clock runs.</summary>
        public readonly HashSet<Guid> Awaited = new HashSet<Guid>();
        public readonly List<ddNetMessageBase> TurnSteps = new List<ddNetMessageBase>();
        public readonly ChatThread Chat = new ChatThread();

        public bool IsEnded
        {
            get { return Game.MetaGameInfos.GameEnded; }
        }
    }
}
