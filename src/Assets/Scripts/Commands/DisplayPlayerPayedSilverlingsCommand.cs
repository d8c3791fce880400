/*
 * Shows a player paying silverlings. The info view switches to that player, the silverling count
 * is lowered by the amount, and then the buy-tile action indication plays. Each step waits for the
 * previous one, and the promise resolves after the last.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayPlayerPayedSilverlingsCommand : ICommand
	{
		public DisplayPlayerPayedSilverlingsCommand(Guid playerId, int amount)
		{
			this.PlayerId = playerId;
			this.Amount =  amount;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

		private int Amount {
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
		    var delay = 0f;
		    var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
            // Amount is negated before ChangeSilverlings, so a payment of 3 is passed as -3. The
            // action played is always InteractionState.BuyTile, whatever the payment was for.
            zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer(PlayerId, gameData).Done(
		            () =>
		                zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeSilverlings(Amount*-1, ref delay)
		                                                             .Done(
		                                                                 () =>
		                                                                 zfMonoBehaviourSingleton<ActionIndicationController>
		                                                                     ._.PlayAction(InteractionState.BuyTile)
		                                                                     .Done(() => def.Resolve())));
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
