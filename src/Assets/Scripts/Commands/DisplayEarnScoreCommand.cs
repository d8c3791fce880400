/*
 * Shows points earned by one player. After the player info view switches to that player,
 * Player3DSpaceDataManager.ChangeScore shows the score change, and the promise resolves when it
 * completes.
 */
using ddNet.Logic.BVB.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	public class DisplayEarnScoreCommand : ICommand
	{
		public DisplayEarnScoreCommand(Guid playerId, int score)
		{
			this.PlayerId = playerId;
			this.Score = score;
		}

		private Guid PlayerId
		{
			get;
			set;
		}

		private int Score {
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
		    // Starts at zero and is passed by reference to ChangeScore, which may change it; its
		    // value afterwards is not read here.
		    var delay = 0f;
            var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
            zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer(PlayerId, gameData).Done(() =>
		        zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeScore(Score, ref delay).Done(() => def.Resolve()));
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
