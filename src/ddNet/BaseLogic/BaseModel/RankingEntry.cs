/*
 * One row of a ranking list: position, ELO score, shown name and account id.
 */
using System;

namespace ddNet.BaseLogic.BaseModel
{
    public class RankingEntry
    {
        public int Rank { get; set; }
        public int EloScore { get; set; }
        public string DisplayName { get; set; }
        public Guid AccountId { get; set; }
    }
}
