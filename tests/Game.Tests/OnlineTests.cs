using System;
using System.Linq;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.BaseLogic.Messaging.ddNetMessaging.Signals;
using ddNet.BaseLogic.Shared;
using ddNet.BaseLogic.Signals;
using GameServer;
using Xunit;

/// <summary>Online jobs against the server stand-in; a second client plays the other seat.</summary>
public class OnlineTests : Play
{
    /// <summary>A second client: signs in a new account on the server and returns its session.</summary>
    static string OtherClient(string name)
    {
        return ((SessionInfo)As(null, "account", "Login", new LoginSignal { DisplayName = name, GamePrefix = "bvb" })).Token;
    }

    static object As(string session, string hub, string method, object signal)
    {
        lock (Server.State) return Server.State.Handle(hub, method, new HubCall { Hub = hub, Method = method, GamePrefix = "bvb", Signal = signal }, session);
    }

    /// <summary>The player's and another client's queue requests make a ranked game; the list opens on it.</summary>
    static Guid RankedGame()
    {
        Scene.Wait(5);
        Do("call MenuManager.RunningClicked");
        Scene.Wait(2);
        Do("call MatchmakingManager.JoinMatchMakingQueue");
        Scene.Wait(1);
        As(OtherClient("Rival"), "bvb", "JoinQueue", new JoinQueueSignal { GameRequestCount = 1 });
        Scene.Wait(3);
        return GameHolder.Instance.Games.Keys.Single();
    }

    [Fact]
    public void RankedQueueFindsAGameAndTheListShowsIt()
    {
        var id = RankedGame();
        Assert.True(Shown("MenuManager.RunningGamesPanel"));
        Assert.Equal(1, OnlinePlayManager.Instance.GetIndex(id) + 1);
    }
}
