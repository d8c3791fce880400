namespace Assets._DDNetLibs.Net.SignalRHubs
{
    /// <summary>
    /// A server hub a game's requests go through; HubName is its name on the server.
    /// </summary>
    public interface IGameHubBase
    {
        string HubName { get; }
    }
}
