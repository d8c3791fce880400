namespace ddNet.BaseLogic.Mechanics.Dice
{
    /// <summary>
    /// Seeded random numbers whose whole state is one number, so a game can keep it in its saved
    /// state and a copy of the game rolls the same dice as the original (splitmix64).
    /// </summary>
    public static class DiceRandom
    {
        public static ulong Seed(int seed)
        {
            return (ulong)(uint)seed * 0x9E3779B97F4A7C15UL + 1;
        }

        /// <summary>
        /// A number in 0 .. maxExclusive - 1; advances the state.
        /// </summary>
        public static int Next(ref ulong state, int maxExclusive)
        {
            state += 0x9E3779B97F4A7C15UL;
            ulong z = state;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
            z ^= z >> 31;
            return (int)(z % (ulong)maxExclusive);
        }
    }
}
