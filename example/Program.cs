using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: builds the first scene, starts the server stand-in on loopback, runs the player
/// loop and reads what a player does, one typed line at a time (see README).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // A second client of the start joins the server named by GAME_SERVER_URL instead of starting one.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
        {
            int port = FreePort();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
            GameServer.Server.Start(port);
        }
        Scene.Build();
        EngineLoop.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line.Trim())) return 0;
            if (Application.QuitRequested) { Console.WriteLine("application quit"); return 0; }
        }
        // No more input: keep the loop running on the wall clock, as a screen would.
        while (!Application.QuitRequested)
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep((int)(EngineLoop.FrameTime * 1000));
        }
        return 0;
    }

    /// <summary>Runs one typed line; false ends the program.</summary>
    public static bool Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return true;
        var parts = line.Split(' ', 2);
        string verb = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
        Console.WriteLine("> " + line);
        try
        {
            switch (verb)
            {
                case "quit":
                    // The last frame sends OnApplicationQuit, as closing the window does.
                    Application.Quit();
                    EngineLoop.Step();
                    return false;
                case "wait":
                    Scene.Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Report(EventSystem.Click(Need(rest)), "click " + rest);
                    EngineLoop.Step();
                    break;
                case "key":
                    Input.Press(rest);
                    EngineLoop.Step();
                    break;
                case "screen":
                    var size = rest.Split(' ');
                    Screen.width = int.Parse(size[0]);
                    Screen.height = int.Parse(size[1]);
                    EngineLoop.Step();
                    break;
                case "type":
                    var t = rest.Split(' ', 2);
                    Report(EventSystem.Type(Need(t[0]), t.Length > 1 ? t[1] : ""), "type " + t[0]);
                    EngineLoop.Step();
                    break;
                case "call":
                    var c = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var result = Scene.Call(c[0], c.Skip(1).ToArray());
                    if (result != null) Console.WriteLine(result);
                    EngineLoop.Step();
                    break;
                case "drag":
                    var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // Two names: a UI object dragged and dropped on another.
                    if (words.Length == 2) { Report(EventSystem.Drag(Need(words[0]), Need(words[1])), "drag " + rest); EngineLoop.Step(); break; }
                    // The pointer presses mouse button 0 at the first point, moves to the second over a few frames and lets go there.
                    var d = words.Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    Vector3 from = new Vector3(d[0], d[1], 0), to = new Vector3(d[2], d[3], 0);
                    Input.mousePosition = from;
                    Input.Hold("Mouse0", true);
                    EngineLoop.Step();
                    for (int i = 1; i <= 5; i++)
                    {
                        Input.mousePosition = Vector3.Lerp(from, to, i / 5f);
                        EngineLoop.Step();
                    }
                    Input.Hold("Mouse0", false);
                    EngineLoop.Step();
                    break;
                case "focus":
                    EngineLoop.SetFocus(rest != "off");
                    EngineLoop.Step();
                    break;
                case "show":
                    Console.Write(Scene.Show(Need(rest)));
                    break;
                case "push":
                    // The player taps a push notification: of the game with this id, or of none.
                    OneSignal.OpenNotification(new System.Collections.Generic.Dictionary<string, object> { { "Id", rest.Length > 0 ? rest : Guid.Empty.ToString() } });
                    EngineLoop.Step();
                    break;
                default:
                    Console.WriteLine("unknown: " + verb + " (click, call, type, key, screen, drag, focus, push, wait, show, quit)");
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
        return true;
    }

    static GameObject Need(string name)
    {
        var go = Scene.Find(name);
        if (go == null) throw new ArgumentException("no object named " + name);
        return go;
    }

    static void Report(bool done, string what)
    {
        if (!done) Console.WriteLine("refused: " + what);
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
