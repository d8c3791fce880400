/*
 * Applies a surrender for one player to the current game data and then signals completion. If the
 * id belongs to a local player, GameLogicController ends the current phase; otherwise
 * GameLogicController lets the AI take over for that player. Both paths use the shared
 * MessageManager, and the promise resolves right after the call returns.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayAITakeoverCommand : ICommand
	{
		public DisplayAITakeoverCommand(Guid surrenderid)
		{
			this.Surrenderid = surrenderid;
		}

		private Guid Surrenderid
		{
			get;
			set;
		}

		private void DoExecute(Deferred<Exception> def)
		{
			var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

			// Local and non-local ids take different branches, and only the AI branch passes the
			// id on.
			if (gameData.LocalPlayers.Contains(Surrenderid))
                GameLogicController.EndPhase(gameData.Data, zfMonoBehaviourSingleton<MessageManager>.Instance);
            else
                GameLogicController.AITakeOver(gameData.Data, Surrenderid, zfMonoBehaviourSingleton<MessageManager>.Instance);

			def.Resolve();
		}

		public Promise<Exception> Execute()
		{
			var def = new Deferred<Exception>();
            try
            {
                this.DoExecute(def);
            }
            catch (Exception ex)
            {
                // An exception thrown by either game-logic call rejects the returned promise
                // instead of propagating to the caller.
                def.Reject(ex);

            }
			return def.Promise();
		}



		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
