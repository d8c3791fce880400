/*
 * Shows a player discarding a tile. The info view switches to that player, then
 * PlayerTileStorageManager removes the tile at the target slot, and the promise resolves after the
 * removal.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayPlayerDiscardTileCommand : ICommand
	{
		public DisplayPlayerDiscardTileCommand(Guid playerId, int targetslot, int tileId)
		{
			this.PlayerId = playerId;
			this.Targetslot =  targetslot;
			this.TileId =  tileId;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

		private int Targetslot {
			get;
			set;
		}

		private int TileId {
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
            // RemoveTile is addressed by slot index alone, so Targetslot must name a slot shown
            // for this player once the switch has finished.
            zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer(PlayerId, gameData).Done(
				() => zfMonoBehaviourSingleton<PlayerTileStorageManager>._.RemoveTile(Targetslot).Done(() => def.Resolve()));
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
