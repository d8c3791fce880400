/*
 * Shows a player's dice roll. The player's info panel is first refreshed from game data. In a
 * tutorial, rolls of the active local player are replaced by fixed values, which are also written
 * into that player's Dice. The roll is then shown in the 3D player space if PlayerId is the player
 * currently shown, otherwise on that player's info panel.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	using System.Collections.Generic;

	public class DisplayDieResultsCommand : ICommand
	{
		public DisplayDieResultsCommand(Guid playerId, List<int> ints)
		{
			this.PlayerId = playerId;
			// The list is kept by reference, so the tutorial overrides below also change the
			// caller's list.
			this.Ints =  ints;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

		private List<int> Ints {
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
	        zfMonoBehaviourSingleton<PlayerInfoController>._.UpdatePlayer(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data.Players[PlayerId]);
	        // Overrides apply only when Tutorial is 0 or more and the roll belongs to the active
	        // local player. This branch reads indices 0 and 1, so Ints needs at least two entries.
	        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial > -1 && PlayerId == zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Id)
	        {
	            if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == 0)
	            {
	                if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 1)
	                {
	                    Ints[0] = 1;
	                    Ints[1] = 3;
	                }
	                else
	                {
	                    // In tutorial 0 outside step 1, only the first die is forced and the
	                    // second keeps the value it came with.
	                    Ints[0] = 4;
	                }
	            }
	            else if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == 1
	                     && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 1)
	            {
	                Ints[0] = 1;
	                Ints[1] = 4;
	            }
	            var player =
	                zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>
	                    ._
	                    .GetCurrentGameData()
	                    .Data
	                    .Players[zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Id];
	            // The possibly overridden values are copied into the active local player's model
	            // so game data matches the display; for example, tutorial 1 step 1 stores 1 and 4.
	            player.Dice[0] = Ints[0];
	            player.Dice[1] = Ints[1];
	            
	        }
	        if (zfMonoBehaviourSingleton<PlayerInfoController>._.currentPlayer == PlayerId)
	            zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.RollDice(Ints, PlayerId).Done(() => def.Resolve());
	        else
	        {
	            var delay = 0f;
	            zfMonoBehaviourSingleton<PlayerInfoController>._.GetPlayerInfo(PlayerId).RollDice(Ints, ref delay).Done(() => def.Resolve());
	        }
	    }

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
