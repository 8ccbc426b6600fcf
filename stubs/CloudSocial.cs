// Stand-in for CloudSocial, the client of the game's leaderboard server (outside code). There is no
// server: the boards are kept in one JSON file (boardFile, a setting) that players with their own data
// folders share. A board keeps each player's best score; requests complete on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class CloudSocial
{
    public static bool debugOn;
    /// <summary>The file that holds the boards; by default in the data folder.</summary>
    public static string boardFile;
    static string _uuid;

    public class RankItem
    {
        public string id { get; set; }
        public string uuid { get; set; }
        public string name { get; set; }
        public string score { get; set; }
        public int hasExtra { get; set; }
        public string extra { get; set; }
        public int rank { get; set; }
    }

    class Board
    {
        public bool lowerIsBetter { get; set; }
        public List<RankItem> entries { get; set; } = new List<RankItem>();
    }

    public class Request : CustomYieldInstruction
    {
        bool _done;
        public bool success;
        public string error;
        public Action onCompleted;
        public override bool keepWaiting { get { return !_done; } }

        internal void Run(Action work)
        {
            Engine.Later(() =>
            {
                try { work(); success = true; }
                catch (Exception e) { error = e.Message; }
                _done = true;
                if (onCompleted != null) onCompleted();
            }, 0.1f);
        }
    }

    public class RankRequest : Request
    {
        public List<RankItem> items;
        public RankItem user;
        public int totalCount;
    }

    static string file { get { return boardFile ?? Path.Combine(Application.persistentDataPath, "boards.json"); } }

    static Dictionary<string, Board> Read()
    {
        return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, Board>>(File.ReadAllText(file)) : new Dictionary<string, Board>();
    }

    static List<RankItem> Ranked(Board b)
    {
        var order = b.entries.Select((e, i) => new { e, i })
            .OrderBy(x => (b.lowerIsBetter ? 1 : -1) * long.Parse(x.e.score)).ThenBy(x => x.i).Select(x => x.e).ToList();
        for (int i = 0; i < order.Count; i++) order[i].rank = i + 1;
        return order;
    }

    /// <summary>Keeps the score, with its extra, when it is the player's first or best on that board.</summary>
    public static Request PostScore(string key, string uuid, string name, int score, bool lowerIsBetter, string extra)
    {
        _uuid = uuid;
        var req = new Request();
        req.Run(() =>
        {
            var boards = Read();
            Board b;
            if (!boards.TryGetValue(key, out b)) boards[key] = b = new Board { lowerIsBetter = lowerIsBetter };
            var mine = b.entries.FirstOrDefault(e => e.uuid == uuid);
            if (mine == null) b.entries.Add(mine = new RankItem { id = Guid.NewGuid().ToString("N"), uuid = uuid, score = score.ToString() });
            else if (lowerIsBetter ? score > long.Parse(mine.score) : score < long.Parse(mine.score)) extra = mine.extra;
            else mine.score = score.ToString();
            mine.name = name;
            mine.extra = extra;
            mine.hasExtra = extra == null ? 0 : 1;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonSerializer.Serialize(boards));
            if (debugOn) Debug.Log("[CloudSocial] " + key + ": " + name + " " + mine.score);
        });
        return req;
    }

    /// <summary>The entries ranked from..to (1-based, inclusive), the poster's own entry and the board's size.</summary>
    public static RankRequest RequestRank(string key, int from, int to)
    {
        var req = new RankRequest();
        req.Run(() =>
        {
            Board b;
            var ranked = Read().TryGetValue(key, out b) ? Ranked(b) : new List<RankItem>();
            req.items = ranked.Skip(from - 1).Take(to - from + 1).ToList();
            req.user = ranked.FirstOrDefault(e => e.uuid == _uuid);
            req.totalCount = ranked.Count;
        });
        return req;
    }

    /// <summary>Calls back with the extra kept with the entry, or null.</summary>
    public static Request RequestExtra(string id, Action<string> callback)
    {
        var req = new Request();
        req.Run(() =>
        {
            var entry = Read().Values.SelectMany(b => b.entries).FirstOrDefault(e => e.id == id);
            callback(entry == null ? null : entry.extra);
        });
        return req;
    }
}
