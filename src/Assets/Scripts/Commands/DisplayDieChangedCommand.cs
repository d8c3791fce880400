/*
 * Shows a change to one of a player's dice. After the player info view switches to that player,
 * Player3DSpaceDataManager.ChangeDie receives the die index, required workers and target number.
 * The promise resolves when the change is done.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayDieChangedCommand : ICommand
	{
		/// <summary>
		/// Values are stored as given, and no range check is made on the die index here.
		/// </summary>
		public DisplayDieChangedCommand(Guid playerId, int dieIndex, int requiredWorkers, int targetNumber)
		{
			this.PlayerId = playerId;
            this.DieIndex = dieIndex;
            this.RequiredWorkers = requiredWorkers;
            this.TargetNumber = targetNumber;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

		private int DieIndex {
			get;
			set;
		}

		private int RequiredWorkers {
			get;
			set;
		}

		private int TargetNumber {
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
		    var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
            // ChangeDie is started only from the completion of SwitchToPlayer, so the switch to
            // PlayerId has finished before the die is changed.
            zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer(PlayerId, game).Done(() =>
		        zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeDie(DieIndex, RequiredWorkers, TargetNumber)
		                                                  .Done(() => def.Resolve()));
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
