using System;
using UnityEngine;

/// <summary>
/// Plays the engine's part: starts the score server stand-in (unless a server URL is given), loads
/// scene 0 and runs the commands read from standard input, one a line.
/// </summary>
public static class Program
{
    public const string DefaultServer = "http://127.0.0.1:5080/";

    public static void Main(string[] args)
    {
        string server = args.Length > 0 ? args[0].TrimEnd('/') + "/" : DefaultServer;
        LeaderboardServer leaderboard = null;
        if (args.Length == 0)
        {
            leaderboard = new LeaderboardServer(server);
            leaderboard.Start();
        }
        Scenes.Register(server);
        Engine.Boot();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(Commands.Run(line));
        leaderboard?.Dispose();
    }
}
