using System;

namespace ddNet.BaseLogic.Mechanics.ELO_Rating
{
    /// <summary>
    /// A player's rating before and after a rated match.
    /// </summary>
    public class ELOMatchResult
    {
        public Guid PlayerId { get; set; }
        public int OldELO { get; set; }
        public int NewELO { get; set; }
    }
}
