// A plain stand-in for the game's score server, not the server itself: an HttpListener on a
// loopback address that keeps the scores in memory.
//   GET /score?UniqID=I&name=N&score=S  adds I, or updates its name and keeps the higher score
//   GET /top?UniqID=I                   the best ten, and I's place and name
//   GET /posts                          the posts in posts.json beside the program
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class LeaderboardServer : IDisposable
{
    class Player
    {
        public string id, name;
        public int score;
    }

    readonly HttpListener listener = new HttpListener();
    readonly List<Player> players = new List<Player>();

    /// <summary>Listens on url, for example http://127.0.0.1:5080/.</summary>
    public LeaderboardServer(string url)
    {
        Url = url;
        listener.Prefixes.Add(url);
    }

    public string Url { get; }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Dispose() => listener.Close();

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            byte[] body = Encoding.UTF8.GetBytes(Answer(context.Request.Url));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    string Answer(Uri url)
    {
        var query = HttpUtility.ParseQueryString(url.Query);
        string id = query["UniqID"] ?? string.Empty;
        lock (players)
        {
            switch (url.AbsolutePath.Trim('/'))
            {
                case "score":
                    return JsonSerializer.Serialize(new { status = Score(id, query["name"] ?? string.Empty, query["score"]) });
                case "top":
                    List<Player> ranked = players.OrderByDescending(p => p.score).ToList();
                    int place = ranked.FindIndex(p => p.id == id);
                    return JsonSerializer.Serialize(new
                    {
                        status = "Success",
                        me = new { rank = place + 1, name = place < 0 ? string.Empty : ranked[place].name },
                        result = new { globalScore = ranked.Take(10).Select(p => new { p.name, p.score }) }
                    });
                case "posts":
                    return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "posts.json"));
                default:
                    return JsonSerializer.Serialize(new { status = "Not Found" });
            }
        }
    }

    string Score(string id, string name, string score)
    {
        int.TryParse(score, out int value);
        Player player = players.Find(p => p.id == id);
        if (player == null)
        {
            players.Add(new Player { id = id, name = name, score = value });
            return "Success";
        }
        if (player.name == name && player.score >= value) return "Not Updated";
        player.name = name;
        player.score = Math.Max(player.score, value);
        return "Updated";
    }
}
