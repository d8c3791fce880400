using System;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Statistics;

/// <summary>
/// The small profile card of a player in a game (the scene holds this one): statistics and rank of
/// the shown account from the game hub.
/// </summary>
public class BVBSmallProfileManager : SmallProfileManager
{
	protected override void GetRank()
	{
		MessageManager.GameHub.Ranking(new GuidSignal(ID)).Done(delegate(RankingReplySignal signal) {
			int rank = Convert.ToInt32(signal.RankingInfo.MyRankName.Substring(4));
			for (int i = 0; i < RankImages.Length; i++)
			{
				RankImages[i].gameObject.SetActive(i == rank);
			}
		});
	}

	protected override void GetStatistics()
	{
		MessageManager.GameHub.Statistics(new GuidSignal(ID)).Done(delegate(StatisticsReplySignal signal) {
			ELOText.text = signal.GameStatistics.CurrentELOScore.ToString();
			GamesWonText.text = signal.GameStatistics.WonMatches.ToString();
			GamesLostText.text = signal.GameStatistics.LostMatches.ToString();
			GamesPlayedText.text = signal.GameStatistics.PlayedMatches.ToString();
		});
	}
}
