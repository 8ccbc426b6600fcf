/*
 * Starts a Player with the requested system language, saving into a fresh temp folder unless
 * another data folder is given, and keeps its start output; Do joins the outputs of several
 * commands and Dispose removes the temp folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game as player/ starts it, in a data folder of its own, driven by typed commands.</summary>
public sealed class Game : IDisposable
{
    /// <summary>
    /// Seven drags that solve level 1; the first six bring the king to the exit and the seventh
    /// drives it out.
    /// </summary>
    public static readonly string[] Tutorial =
        { "drag 2 2 up", "drag 2 1 up", "drag 3 1 up", "drag 2 0 up", "drag 2 1 right", "drag 0 0 right", "drag 1 0 down" };

    public readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    public readonly Player player;
    public readonly string start;

    public Game(string boardFile = null, SystemLanguage language = SystemLanguage.English, string data = null)
    {
        Application.systemLanguage = language;
        player = new Player(data ?? dir, boardFile ?? Path.Combine(dir, "boards.json"));
        start = player.Start();
    }

    public string Do(params string[] commands) { return string.Concat(commands.Select(player.Do)); }

    public void Dispose()
    {
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }
}
