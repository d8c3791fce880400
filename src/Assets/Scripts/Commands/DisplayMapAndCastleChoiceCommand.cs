/*
 * Handles a map and castle choice without doing any display work: the player id, map id and first
 * castle position are kept, and the promise resolves immediately.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayMapAndCastleChoiceCommand : ICommand
	{
		public DisplayMapAndCastleChoiceCommand(Guid playerId, int mapId, int firstCastlePos)
		{
			this.PlayerId = playerId;
			this.MapId =  mapId;
			this.FirstCastlePos =  firstCastlePos;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

	    private int MapId {
			get;
			set;
		}

		private int FirstCastlePos {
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
		    // Resolved synchronously, so Execute returns an already resolved promise.
		    def.Resolve();
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
