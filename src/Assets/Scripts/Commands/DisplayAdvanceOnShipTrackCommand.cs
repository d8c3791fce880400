/*
 * Moves one player's marker to a new level on the ship track through PlayerOrderMarkersManager.
 * The command's promise resolves when the movement's own promise is done.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayAdvanceOnShipTrackCommand : ICommand
	{
		public DisplayAdvanceOnShipTrackCommand(Guid playerId, int newLevel)
		{
			this.PlayerId = playerId;
			this.NewLevel = newLevel;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

		private int NewLevel {
			get;
			set;
		}

		private void DoExecute(Deferred<Exception> def)
		{
		    // Resolution waits for the marker movement, so anything waiting on Execute's promise
		    // sees completion only after the marker has moved.
		    zfMonoBehaviourSingleton<PlayerOrderMarkersManager>._.MovePlayer(this.PlayerId, this.NewLevel)
		        .Done(() => def.Resolve());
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


		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
