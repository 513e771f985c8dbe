using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as Play does, from scene 0 with empty preferences and a score server stand-in of
/// its own on a free loopback port, and runs Play's commands; what the game logs is kept.
/// </summary>
public static class Session
{
    static LeaderboardServer server;
    static StringWriter log = new StringWriter();

    public static string Url { get; private set; }
    public static string Log => log.ToString();

    public static void Start()
    {
        server?.Dispose();
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        server = new LeaderboardServer(Url);
        server.Start();
        log = new StringWriter();
        Console.SetOut(log);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register(Url);
        Engine.Boot();
    }

    public static void StopServer() => server.Dispose();

    /// <summary>Runs the commands in turn and returns what they printed.</summary>
    public static string Do(params string[] commands) => string.Concat(commands.Select(Commands.Run));

    public static T Find<T>(string name) where T : class => GameObject.Find(name)?.GetComponent<T>();

    public static string Scene => Application.loadedLevelName;
}
