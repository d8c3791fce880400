using System;
using System.Net;
using System.Net.Sockets;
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
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
            GameServer.Server.Start(port);
        }
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        EngineLoop.Reset();
        Scene.Build();
        EngineLoop.Step();
    }

    /// <summary>Runs a typed line as the start does.</summary>
    protected static void Do(string line)
    {
        Assert.True(Program.Run(line));
    }

    protected static bool Shown(string name)
    {
        return Scene.Find(name).activeInHierarchy;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }
}
