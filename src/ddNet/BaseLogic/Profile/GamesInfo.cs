/*
 * Which games an account has, and when it was last online.
 */
using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.Profile
{
    public class GamesInfo
    {
        public List<string> Games { get; set; } = new List<string>();
        public DateTime LastOnlineGlobalUTC { get; set; }
    }
}
