namespace Net.Net
{
    /// <summary>
    /// The Social calls as reached through Net.Net.Social.
    /// </summary>
    public class Social : Assets._DDNetLibs.Net.Net.Social
    {
    }
}
