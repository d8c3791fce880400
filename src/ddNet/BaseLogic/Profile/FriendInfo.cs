/*
 * Another account as seen in the friend list, with two acceptance flags and an AI flag.
 */
using System;

namespace ddNet.BaseLogic.Profile
{
    public class FriendInfo
    {
        public Guid ddNetAccountID { get; set; }
        public string DisplayName { get; set; }
        public string ProfilePicUrl { get; set; }
        public bool AcceptedSelf { get; set; }
        public bool AcceptedOther { get; set; }
        public bool IsAI { get; set; }
        /// <summary>
        /// Starts non-null, so it stays an object unless something sets it to null.
        /// </summary>
        public GamesInfo GamesInfo { get; set; } = new GamesInfo();
    }
}
