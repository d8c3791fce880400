// Stand-in for the game server's rules controller: the entry that starts a game with any message manager of this game.
using System;
using ddNet.BaseLogic.BaseController;
using ddNet.Logic.BVB.Model;

namespace ddNet.Logic.BVB.Controller
{
    /// <summary>
    /// Starts a game for the side that runs it (client table or server); the message manager must
    /// be this game's (IBVBMessageManager).
    /// </summary>
    public class BackendGameLogicController
    {
        public void StartGame(Game game, IMessageManagerBase mm)
        {
            var bvbMessageManager = mm as IBVBMessageManager;
            if (bvbMessageManager == null)
                throw new ArgumentException("The game needs an IBVBMessageManager", "mm");
            GameLogicController.Start(game, bvbMessageManager);
        }
    }
}
