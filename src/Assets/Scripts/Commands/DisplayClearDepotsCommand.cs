/*
 * Clears the depot display and then the black tiles, one after the other, and resolves the promise
 * only once both clear operations have completed.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayClearDepotsCommand : ICommand
	{
	    public DisplayClearDepotsCommand()
		{
		}

		private void DoExecute(Deferred<Exception> def)
		{
		    Db.LogWarning("Clear Depots");
            // BlackTilesManager.Clear starts only from the completion of ClearDepots, so the two
            // operations never overlap.
            zfMonoBehaviourSingleton<DepotsManager>._.ClearDepots().Done(() => 
                zfMonoBehaviourSingleton<BlackTilesManager>._.Clear().Done(() => def.Resolve()));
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
