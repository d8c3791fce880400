/*
 * Public account profile whose GetAllAvailableGamePrefixes returns the game list as a fresh copy.
 */
using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.Profile
{
    /// <summary>
    /// The public profile of an account.
    /// </summary>
    public class ddNetAccountInfo
    {
        public Guid ddNetId { get; set; }
        public string DisplayName { get; set; }
        public string ProfilePicUrl { get; set; }
        public GamesInfo GamesInfo { get; set; } = new GamesInfo();

        public List<string> GetAllAvailableGamePrefixes()
        {
            // Copying lets callers change the result without touching the profile, and a null
            // GamesInfo yields an empty list.
            return GamesInfo == null ? new List<string>() : new List<string>(GamesInfo.Games);
        }
    }
}
