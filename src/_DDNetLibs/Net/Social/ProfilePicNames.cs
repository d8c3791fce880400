using System.Collections.Generic;

namespace _DDNetLibs.Net.Social
{
    /// <summary>
    /// The profile pictures a player may choose for a game: the game's standard one and its numbered
    /// ones, named prefix_STD, prefix_1 ... prefix_Count.
    /// </summary>
    public static class ProfilePicNames
    {
        public const int Count = 11;

        public static List<string> ForGame(string gamePrefix)
        {
            var names = new List<string> { gamePrefix + "_STD" };
            for (int i = 1; i <= Count; i++) names.Add(gamePrefix + "_" + i);
            return names;
        }
    }
}
