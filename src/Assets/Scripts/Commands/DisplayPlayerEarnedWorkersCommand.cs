/*
 * Shows a player gaining workers. After the info view switches to that player,
 * Player3DSpaceDataManager.ChangeWorkers applies the amount, and the promise resolves when that
 * change completes.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayPlayerEarnedWorkersCommand : ICommand
	{
		public DisplayPlayerEarnedWorkersCommand(Guid playerId, int amount)
		{
			this.PlayerId = playerId;
			this.Amount =  amount;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

		private int Amount {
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
			// Declared outside the callback and passed by reference, so ChangeWorkers starts from
			// zero and any value it writes back stays in this local.
			var delay = 0f;
		    var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
		    zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer(PlayerId, gameData).Done(() => zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeWorkers(Amount, ref delay).Done(() => def.Resolve()));
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
