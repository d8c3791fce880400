using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Model;

namespace ddNet.Logic.BVB.InitData
{
    /// <summary>
    /// What each seat starts a game with.
    /// </summary>
    public static class StartValues
    {
        public const int Silverlings = 1;

        /// <summary>
        /// The first seat gets 1 worker, each later seat one more.
        /// </summary>
        public static int Workers(int seat)
        {
            return seat + 1;
        }

        /// <summary>
        /// The optional map B offered to a seat: random for SetupRule.Random, else by seat.
        /// </summary>
        public static int OptionalMapId(int seat, SetupRule rule, Game game)
        {
            var ids = BoardData.OptionalMapIds;
            return rule == SetupRule.Random ? ids[game.Random(ids.Length)] : ids[seat % ids.Length];
        }
    }
}
