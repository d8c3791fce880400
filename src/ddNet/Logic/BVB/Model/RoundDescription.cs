using ddNet.Logic.BVB.Model.Actions;

namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// State of the running turn: the bonus action still to complete, null when there is none.
    /// </summary>
    public class RoundDescription
    {
        public GameAction ActionToComplete { get; set; }

        public RoundDescription() { }

        public RoundDescription(RoundDescription other)
        {
            ActionToComplete = other.ActionToComplete == null ? null : new GameAction(other.ActionToComplete);
        }
    }
}
