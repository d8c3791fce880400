namespace Net
{
    /// <summary>
    /// The MatchMaking calls as reached through Net.MatchMaking.
    /// </summary>
    public class MatchMaking : Assets._DDNetLibs.Net.Net.MatchMaking
    {
    }
}
