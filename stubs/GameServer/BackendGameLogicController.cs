// Stand-in for the game server's rules controller: the entry that starts a game with any message manager of this game.
using ddNet.BaseLogic.BaseController;
using ddNet.Logic.BVB.Model;

namespace ddNet.Logic.BVB.Controller
{
    /// <summary>
    /// Starts a game for the side that runs it (client table or server) with this game's message
    /// manager (IBVBMessageManager).
    /// </summary>
    public class BackendGameLogicController
    {
        public void StartGame(Game game, IMessageManagerBase mm)
        {
            GameLogicController.Start(game, (IBVBMessageManager)mm);
        }
    }
}
