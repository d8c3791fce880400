namespace Net
{
    /// <summary>
    /// The Achievements calls as reached through Net.Achievements.
    /// </summary>
    public class Achievements : Assets._DDNetLibs.Net.Net.Achievements
    {
    }
}
