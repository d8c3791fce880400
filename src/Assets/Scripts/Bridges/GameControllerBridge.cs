/*
 * Static pass-through methods that forward game start, surrender, AI takeover and end-turn
 * requests to the game logic controllers. StartGame uses a fresh BackendGameLogicController
 * instance, the others call static GameLogicController methods, and RequestEndTurn supplies its
 * own BVBDummyMessageManager instead of taking one from the caller.
 */
using System;
using ddNet.BaseLogic.BaseController;
using ddNet.BaseLogic.ddNetMessaging.Signals.Interactions;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;

/// <summary>
/// This class is only require once to make the loader heal about the method signatures
/// </summary>
namespace Assets.Scripts.Bridges
{
    public static class GameControllerBridge
    {
        public static void StartGame(Game game, IMessageManagerBase mm)
        {
            new BackendGameLogicController().StartGame(game, mm);
        }

        public static void Surrender(Game data, Guid surrenderid, MessageManager instance) { GameLogicController.Surrender(data, surrenderid, instance); }
        public static void AiTakeOver(Game data, Guid takeOverId, MessageManager instance)
        {
            GameLogicController.AITakeOver(data, takeOverId, instance);
        }

        public static void RequestEndTurn(Game data, Guid msgPlayerId) { GameLogicController.RequestEndTurn(data, msgPlayerId, new BVBDummyMessageManager()); }
    }
}
