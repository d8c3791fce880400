using System.Reflection;
using Assets._DDNetLibs.Net.SignalRHubs;
using UnityEngine;

/// <summary>
/// The connection to the game server: which game (prefix) and hub the client talks through, and the
/// assembly the pushed messages are resolved in. IsOnline tells whether the last call reached the
/// server while signed in; the top panel's connection light shows it, and animates while calls
/// are on their way.
/// </summary>
public class SRManager : zfMonoBehaviourSingleton<SRManager>
{
    internal static bool Online;
    internal static string GamePrefix;
    internal static Assembly MessagesAssembly;

    private bool? shownOnline;
    private bool shownBusy;

    public bool IsOnline
    {
        get { return Online && ddNet.BaseLogic.Net.ServerConnection.Token != null; }
    }

    public void SetConnection<THub>(Assembly messagesAssembly, string gamePrefix, THub hub) where THub : IGameHubBase
    {
        MessagesAssembly = messagesAssembly;
        GamePrefix = gamePrefix;
    }

    private void Update()
    {
        var top = zfMonoBehaviourSingleton<TopPanelManager>.Instance;
        bool online = IsOnline, busy = ddNet.BaseLogic.Net.ServerConnection.PendingRequests > 0;
        if (shownOnline != online) top.SetConnectivity(online ? Color.green : Color.red);
        if (shownBusy != busy) top.SetConnectivityAnimator(busy);
        shownOnline = online;
        shownBusy = busy;
    }
}
