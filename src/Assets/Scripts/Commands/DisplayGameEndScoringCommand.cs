/*
 * Plays end-of-game scoring for one player after switching the info view to them. Silverlings and
 * workers are each cleared and turned into score, the three market slots sell their goods, the
 * trade-good score is added, and the promise resolves once the accumulated delay has passed.
 * Timing comes from the shared delay value, not from the promises the calls return.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayGameEndScoringCommand : ICommand
	{
		public DisplayGameEndScoringCommand(Guid playerId, int tradegoodscore, int silverlingscore, int workerscore)
		{
			this.PlayerId = playerId;
			this.Tradegoodscore =  tradegoodscore;
			this.Silverlingscore =  silverlingscore;
			this.Workerscore =  workerscore;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

	    private int Tradegoodscore {
			get;
			set;
		}

		private int Silverlingscore {
			get;
			set;
		}

		private int Workerscore {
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
		    var delay = 0f;
            zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer(PlayerId, gameData).Done(() =>
		        {
		            zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ClearSilverlings(ref delay);
		            zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeScore(Silverlingscore, ref delay);
                    zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ClearWorkers(ref delay);
                    zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeScore(Workerscore, ref delay);
		            // SellGoods for slots 0, 1 and 2 runs only after the delay accumulated by the
		            // four calls above has elapsed.
		            Run.After(delay,
		                () =>
		                {
                            zfMonoBehaviourSingleton<PlayerMarketManager>._.SellGoods(0);
                            zfMonoBehaviourSingleton<PlayerMarketManager>._.SellGoods(1);
                            zfMonoBehaviourSingleton<PlayerMarketManager>._.SellGoods(2);

		                });
		            // Adds three quarters of GUIMovementDuration so the trade-good score follows
		            // the selling; for example, a delay of 2 and a duration of 1 give 2.75.
		            delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.75f;
		            zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeScore(Tradegoodscore, ref delay);
		            // Resolution is timed by the final delay rather than by ChangeScore's promise.
		            Run.After(delay, () => def.Resolve());
		        });
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
