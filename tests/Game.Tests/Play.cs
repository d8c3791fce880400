using System;
using System.Linq;
using ddNet.BaseLogic.Messaging.ddNetMessaging.Signals;
using ddNet.BaseLogic.Shared;
using ddNet.BaseLogic.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on a new first scene, with the server stand-in on a loopback port.</summary>
public abstract class Play : IDisposable
{
    static int port;

    protected Play()
    {
        if (port == 0)
        {
            port = Program.FreePort();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
            Server.Start(port);
        }
        // The server outlives each test: nobody waits in its queue from an earlier one, whatever the order of the tests.
        lock (Server.State) Server.State.Queue.Clear();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        NewScene();
    }

    /// <summary>Builds the first scene again, on the same data folder, and runs its first frame.</summary>
    protected static void NewScene()
    {
        EngineLoop.Reset();
        Scene.Build();
        EngineLoop.Step();
    }

    /// <summary>The first scene of a controller build: GAME_CONTROLLER=1 is set while it is built, as the start reads it.</summary>
    protected static void NewControllerScene()
    {
        Environment.SetEnvironmentVariable("GAME_CONTROLLER", "1");
        try
        {
            NewScene();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_CONTROLLER", null);
        }
    }

    /// <summary>Runs a typed line as the start does.</summary>
    protected static void Do(string line)
    {
        Assert.True(Program.Run(line));
    }

    /// <summary>Runs the loop until done holds, sleeping between frames: a computer seat moves on a pool thread, which loop time does not wait for.</summary>
    protected static void WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Scene.Wait(0.1f);
            System.Threading.Thread.Sleep(10);
        }
    }

    protected static bool Shown(string name)
    {
        return Scene.Find(name).activeInHierarchy;
    }

    /// <summary>The text of the UI Text of that name.</summary>
    protected static string Text(string name)
    {
        return Scene.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>A field or property of the game screen (its class is internal to the scripts).</summary>
    protected static T GameScreen<T>(string name)
    {
        var main = Scene.FindComponent("MainGameScreenManager");
        var f = main.GetType().GetField(name);
        return (T)(f != null ? f.GetValue(main) : main.GetType().GetProperty(name).GetValue(main));
    }

    /// <summary>Sets a field or property of the game screen.</summary>
    protected static void SetGameScreen(string name, object value)
    {
        var main = Scene.FindComponent("MainGameScreenManager");
        var f = main.GetType().GetField(name);
        if (f != null) f.SetValue(main, value);
        else main.GetType().GetProperty(name).SetValue(main, value);
    }

    /// <summary>A hub call made on the server stand-in itself with that session, as another client would make it.</summary>
    protected static object OnServer(string session, string hub, string method, object signal)
    {
        lock (Server.State) return Server.State.Handle(hub, method, new HubCall { Hub = hub, Method = method, GamePrefix = "bvb", Signal = signal }, session);
    }

    /// <summary>An account signed in on the server stand-in itself, on a session of its own (not this client's).</summary>
    protected static SessionInfo AccountOnServer(string name)
    {
        return (SessionInfo)OnServer(null, "account", "Login", new LoginSignal { DisplayName = name, GamePrefix = "bvb" });
    }

    /// <summary>
    /// The other account's and this (signed-in) client's requests of the ranked queue make a game of
    /// the two; the other asks first unless otherFirst is false.
    /// </summary>
    protected static Guid RankedGameWith(string otherSession, bool otherFirst = true)
    {
        if (!otherFirst)
        {
            Do("call MatchmakingManager.JoinMatchMakingQueue");
            Scene.Wait(1);
        }
        OnServer(otherSession, "bvb", "JoinQueue", new JoinQueueSignal { GameRequestCount = 1 });
        if (otherFirst) Do("call MatchmakingManager.JoinMatchMakingQueue");
        Scene.Wait(3);
        return Server.State.Games.Values.Last(g => g.Players.Contains(ddNetIdentityManager.Instance.ddNetId)).Id;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }
}
