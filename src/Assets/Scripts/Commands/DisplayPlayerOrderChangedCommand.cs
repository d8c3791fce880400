/*
 * Handles a new player order without doing any display work: the list is kept and the promise
 * resolves as soon as the command runs.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	using System.Collections.Generic;

	public class DisplayPlayerOrderChangedCommand : ICommand
	{
		public DisplayPlayerOrderChangedCommand(List<Guid> playerorder)
		{
			this.Playerorder =  playerorder;
		}

		private List<Guid> Playerorder {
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
		    // Resolved synchronously, so Execute returns a promise that is already resolved.
		    def.Resolve();
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
