/*
 * Loads the shown profile's statistics from the server and writes each count to both the profile
 * labels and the matching StatisticsManager labels. The full statistics object is then passed to
 * StatisticsManager.Init. On failure, a blocker is shown whose Ok button calls ProfileClicked.
 */
using Assets.Scripts.BVBHubs;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Statistics;
using ddNet.Logic.BVB.Model;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class ProfileManager : ProfileManagerBase
{
    protected override void LoadStatistics()
    {
        StatisticsManager<Statistics>.Instance.Clear();
        // ID is captured when the request is sent so the reply can be matched against the ID shown
        // when it arrives.
        var id = ID;
        MessageManager.GameHub.Statistics(new GuidSignal(ID))
            .Done(
                (StatisticsReplySignal signal) =>
                {
                    // A reply for a profile that is no longer shown is dropped.
                    if (id != ID)
                        return;
                    Text EloText = StatisticsManager<Statistics>.Instance.HighestELOText;
                    string Elo = signal.GameStatistics.CurrentELOScore.ToString();

                    // The chained assignment writes the same string to both labels; the Elo
                    // variable is reused below for each count.
                    ELOText.text = EloText.text = Elo;

                    Text WonText = StatisticsManager<Statistics>.Instance.WonMatchesText;
                    Elo = signal.GameStatistics.WonMatches.ToString();
                    GamesWonText.text = WonText.text = Elo;

                    Text LostText = StatisticsManager<Statistics>.Instance.LostMatchesText;
                    Elo = signal.GameStatistics.LostMatches.ToString();
                    GamesLostText.text = LostText.text = Elo;

                    Text PlayedText = StatisticsManager<Statistics>.Instance.PlayedMatchesText;
                    Elo = signal.GameStatistics.PlayedMatches.ToString();
                    GamesPlayedText.text = PlayedText.text = Elo;

                    // Friendly-match counts go only to the profile labels, not to
                    // StatisticsManager.
                    FriendlyGamesLostText.text = signal.GameStatistics.LostFriendlyMatches.ToString();
                    FriendlyGamesPlayedText.text = signal.GameStatistics.PlayedFriendlyMatches.ToString();
                    FriendlyGamesWonText.text = signal.GameStatistics.WonFriendlyMatches.ToString();

                    // The cast throws if the reply carries a different statistics type, which
                    // happens after the labels are already filled.
                    StatisticsManager<Statistics>.Instance.Init((Statistics)signal.GameStatistics);
                })
         .Fail(
                (StatisticsReplySignal reply) =>
                {
                    var title = "An error occured";
                    LoadingBlockerManager.Instance.ShowBlock(title, "Ok", delegate { LoadingBlockerManager.Instance.HideBlock(); ProfileClicked(); });
                });
    }
}
