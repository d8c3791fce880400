/*
 * Fills the board for a phase in a fixed sequence: round trade goods, then depots, then the black
 * tile depot. Each step starts only when the previous promise is done, and the command resolves
 * after the last fill.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayPhaseSetupCommand : ICommand
	{
		public DisplayPhaseSetupCommand()
		{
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
		    // Each step logs a warning before it starts, which shows in the log how far the
		    // sequence got.
		    Db.LogWarning("Fill RoundGoods");
            zfMonoBehaviourSingleton<RoundInfoManager>._.FillTradeGoods().Done(() =>
		        {
                    Db.LogWarning("Fill Depots");
                    zfMonoBehaviourSingleton<DepotsManager>._.FillDepots().Done(() =>
		                {
                            Db.LogWarning("Fill BlackDepot");
                            zfMonoBehaviourSingleton<BlackTilesManager>._.Fill().Done(() => def.Resolve());
		                });
		        });
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
