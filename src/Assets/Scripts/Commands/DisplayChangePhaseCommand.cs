/*
 * Handles a phase change without doing any display work: it keeps the given phase and resolves its
 * promise as soon as it runs.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayChangePhaseCommand : ICommand
	{
		public DisplayChangePhaseCommand(GamePhase gamePhase)
		{
			this.GamePhase = gamePhase;
		}

		private GamePhase GamePhase
		{
			get;
			set;
		}

		private void DoExecute(Deferred<Exception> def)
		{
			// Resolved synchronously, so the promise from Execute is already resolved when it is
			// returned.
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
