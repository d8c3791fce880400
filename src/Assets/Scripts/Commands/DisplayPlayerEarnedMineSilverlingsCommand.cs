/*
 * Shows silverlings earned from mines. After switching to the player, the silverling count is
 * raised by one per listed mine and those mines are activated on the map. The promise resolves
 * when the mine activation finishes.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	using System.Collections.Generic;

	public class DisplayPlayerEarnedMineSilverlingsCommand : ICommand
	{
		public DisplayPlayerEarnedMineSilverlingsCommand(Guid playerId, List<int> mineIds)
		{
			this.PlayerId = playerId;
			this.MineFields =  mineIds;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

		private List<int> MineFields {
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
		    zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer(PlayerId, gameData).Done(() =>
                {
                    var delay = 0f;

                    // The amount is the number of entries: three mine ids give 3, duplicates count
                    // twice, and an empty list gives 0.
                    zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeSilverlings(MineFields.Count, ref delay);
                    // ChangeSilverlings is not awaited; completion follows ActivateMines only.
                    zfMonoBehaviourSingleton<MapGenerator>._.ActivateMines(MineFields).Done(() => def.Resolve());
                });
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
