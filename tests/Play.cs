using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game in a temporary data folder, started from scene 0 through the host as a player
/// would, with saved progress written first.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    GameHost host;

    public Play(params string[] prefs)
    {
        Directory.CreateDirectory(Data);
        File.WriteAllLines(Path.Combine(Data, "PlayerPrefs.txt"), prefs.Select(p => p.Contains('\t') ? p : "i\t" + p.Replace('=', '\t')));
        host = new GameHost(Data);
    }

    /// <summary>Runs the commands and returns the screen after them; the game must log no error.</summary>
    public string Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            string output = host.Run(c);
            Assert.True(output.Length == 0 || c == "show", c + ": " + output);
        }
        Assert.Empty(Engine.Errors);
        return host.Run("show");
    }

    public void Dispose() { Directory.Delete(Data, true); }
}
