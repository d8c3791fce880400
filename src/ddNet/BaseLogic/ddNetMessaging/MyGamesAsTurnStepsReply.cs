/*
 * Reply listing a user's games as turn steps in three separate lists, together with the server
 * time and the user id.
 */
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.ddNetMessaging.Signals;

namespace ddNet.BaseLogic.ddNetMessaging
{
    public class MyGamesAsTurnStepsReply : ReplySignal
    {
        /// <summary>
        /// All three lists start empty rather than null, so a reply with no games iterates as
        /// empty.
        /// </summary>
        public List<GameAsTurnSteps> Games { get; set; } = new List<GameAsTurnSteps>();
        public List<GameAsTurnSteps> UnarchivedEndedGames { get; set; } = new List<GameAsTurnSteps>();
        public List<GameAsTurnSteps> GamesWithPlayerIsAi { get; set; } = new List<GameAsTurnSteps>();
        public DateTime ServerTime { get; set; }
        public Guid UserId { get; set; }
    }
}
