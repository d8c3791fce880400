/*
 * Per-player match record: an ELO rating plus counts of played, won and lost matches, kept apart
 * for friendly matches.
 */
using ddNet.BaseLogic.BaseModel;

namespace ddNet.Logic.BVB.Model
{
    public class Statistics : IGameStatistics
    {
        public int CurrentELOScore { get; set; }
        public int PlayedMatches { get; set; }
        public int WonMatches { get; set; }
        public int LostMatches { get; set; }
        public int PlayedFriendlyMatches { get; set; }
        public int WonFriendlyMatches { get; set; }
        public int LostFriendlyMatches { get; set; }
    }
}
