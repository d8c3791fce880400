using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.Profile
{
    /// <summary>
    /// Achievements by game prefix, each by name with the time it was triggered.
    /// </summary>
    public class AchievementInfo
    {
        public Dictionary<string, Dictionary<string, DateTime>> TriggeredAchievements { get; set; } = new Dictionary<string, Dictionary<string, DateTime>>();
    }
}
