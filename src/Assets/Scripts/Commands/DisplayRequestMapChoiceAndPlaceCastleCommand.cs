/*
 * Turns a player's map choice and castle placement into a command. Execute forwards the stored
 * player id, optional-map flag and castle field id to the game logic controller, together with the
 * current game data and the message manager. It resolves the promise when the call returns and
 * rejects it with any thrown exception.
 */
using Assets.Scripts;
using Assets.Scripts.Commands;
using ddNet.CoreModel;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using Promises;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayRequestMapChoiceAndPlaceCastleCommand : ICommand
    {
        public DisplayRequestMapChoiceAndPlaceCastleCommand(System.Guid playerId, bool optionalMap, int castlefieldId)
        {
            this.PlayerId = playerId;
            this.OptionalMap = optionalMap;
            this.CastlefieldId = castlefieldId;
        }

        private System.Guid PlayerId { get; set; }

        private bool OptionalMap { get; set; }

        private int CastlefieldId { get; set; }

        public Promise<System.Exception> Execute()
        {
            var def = new Deferred<System.Exception>();
            try
            {
                GameLogicController.RequestMapChoiceAndPlaceCastle(GameHolder.Instance.GetCurrentGameData().Data, this.PlayerId, MessageManager.Instance, this.OptionalMap, this.CastlefieldId);
                // The call runs synchronously, so the promise is already settled when Execute
                // returns.
                def.Resolve();
            }
            catch (System.Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
