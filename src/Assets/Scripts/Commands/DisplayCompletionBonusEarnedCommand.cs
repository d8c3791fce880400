/*
 * Shows a region completion award for one player. The player info view switches to that player
 * first, then AwardManager adds the award for the region color. The promise resolves after both
 * steps finish.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayCompletionBonusEarnedCommand : ICommand
	{
		public DisplayCompletionBonusEarnedCommand(Guid playerId, FieldColor regionColor, int rank)
		{
			this.PlayerId = playerId;
			this.RegionColor =  regionColor;
			this.Rank = rank;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

	    private FieldColor RegionColor {
			get;
			set;
		}

		private int Rank {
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
            // Rank is reduced to a flag: only rank 1 passes true to AddAward, and every other rank
            // passes false (for example, rank 2 gives false).
            zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer(PlayerId, game).Done(() =>
		        zfMonoBehaviourSingleton<AwardManager>._.AddAward(RegionColor, game, Rank == 1, PlayerId).Done(() => def.Resolve()));
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
