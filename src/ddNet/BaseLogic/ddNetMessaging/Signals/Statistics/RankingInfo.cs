/*
 * Ranking data: the player's rank name, the top ten entries and the entries of the player's own
 * segment. Both lists start empty.
 */
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Statistics
{
    public class RankingInfo
    {
        public string MyRankName { get; set; }
        public List<RankingEntry> Top10 { get; set; } = new List<RankingEntry>();
        public List<RankingEntry> MySegment { get; set; } = new List<RankingEntry>();
    }
}
