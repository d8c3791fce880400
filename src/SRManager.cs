using System.Reflection;
using Assets._DDNetLibs.Net.SignalRHubs;

/// <summary>
/// The connection to the game server: which game (prefix) and hub the client talks through, and the
/// assembly the pushed messages are resolved in. IsOnline tells whether the last call reached the
/// server while signed in.
/// </summary>
public class SRManager : zfMonoBehaviourSingleton<SRManager>
{
    internal static bool Online;
    internal static string GamePrefix;
    internal static Assembly MessagesAssembly;

    public IGameHubBase Hub { get; private set; }

    public bool IsOnline
    {
        get { return Online && ddNet.BaseLogic.Net.ServerConnection.Token != null; }
    }

    public void SetConnection<THub>(Assembly messagesAssembly, string gamePrefix, THub hub) where THub : IGameHubBase
    {
        MessagesAssembly = messagesAssembly;
        GamePrefix = gamePrefix;
        Hub = hub;
    }
}
