/*
 * Starts the display of a new round. Stored dice on the player info controller are reset, then the
 * first player in PlayerOrder becomes the active local player. The promise resolves when that
 * switch completes.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayNewRoundCommand : ICommand
	{
		public DisplayNewRoundCommand(int roundindex)
		{
			this.Roundindex = roundindex;
		}

		private int Roundindex
		{
			get;
			set;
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
                def.Reject(ex);

            }
			return def.Promise();
		}

		private void DoExecute(Deferred<Exception> def)
		{
		    var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;

            zfMonoBehaviourSingleton<PlayerInfoController>._.ResetStoredDice();

            // PlayerOrder must hold at least one id, and that id must be a key of Players.
            zfMonoBehaviourSingleton<MainGameScreenManager>._.SetActiveLocalPlayer(gameData.Players[gameData.PlayerOrder[0]]).Done(() => def.Resolve());
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
