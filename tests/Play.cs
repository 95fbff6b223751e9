using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Soomla.Store;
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

    /// <summary>A level's XML as the game writes it; each tool is "toolID x z yaw colourID".</summary>
    public static string LevelXml(string name, string id, int size, params string[] tools)
    {
        var lines = new List<string> { "<Level>", string.Format("  <LevelData ID=\"{0}\" Name=\"{1}\" Desc=\"A test\" Creator=\"\" SizeX=\"{2}\" SizeY=\"{2}\" Budget=\"300\" />", id, name, size) };
        foreach (string tool in tools)
        {
            int[] t = tool.Split(' ').Select(int.Parse).ToArray();
            lines.Add(string.Format("  <ToolData ToolID=\"{0}\" BlockID=\"{1}\" ColorID=\"{5}\" PosX=\"{2}\" PosY=\"1\" PosZ=\"{3}\" RotX=\"0\" RotY=\"{4}\" RotZ=\"0\" />",
                t[0], (t[1] + size / 2) * size + t[2] + size / 2, t[1], t[2], t[3], t[4]));
        }
        lines.Add("</Level>");
        return string.Join("\n", lines);
    }

    /// <summary>Writes a level file into a folder of the saved data (Levels or Downloaded).</summary>
    public void SaveLevel(string folder, string file, string name, string id, int size, params string[] tools)
    {
        Directory.CreateDirectory(Path.Combine(Data, folder));
        File.WriteAllText(Path.Combine(Data, folder, file), LevelXml(name, id, size, tools));
    }

    /// <summary>Quits and starts the game again on the same saved data.</summary>
    public void Restart() { host = new GameHost(Data); }

    public void Dispose() { Directory.Delete(Data, true); }

    /// <summary>The command lists one after another.</summary>
    public static string[] Steps(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

    /// <summary>The names shown in a list's entries, in screen order.</summary>
    public static string[] Names(string screen)
    {
        return System.Text.RegularExpressions.Regex.Matches(screen, "tx_Name: (.*)").Select(m => m.Groups[1].Value.Trim()).ToArray();
    }

    /// <summary>Opens an official level from Select Level: group "5" and number 2 open 02_5.</summary>
    public static string[] Open(string group, int number)
    {
        return new[] { "click b_SelectLevel", "click b_" + group, "click cont" + group + "/" + number };
    }

    /// <summary>Places a tool from the sidebar button and turns it by 90 degrees in the tool editor.</summary>
    public static string[] Place(string button, int x, int z, int turns = 0)
    {
        var commands = new List<string> { "click " + button, "tap " + x + " " + z };
        if (turns > 0)
        {
            commands.Add("tap " + x + " " + z);
            commands.AddRange(Enumerable.Repeat("click b_Rotate", turns));
            commands.Add("click b_Finalize");
        }
        return commands.ToArray();
    }

    /// <summary>The board cell at x, z in a shown screen.</summary>
    public static string Cell(string screen, int x, int z)
    {
        string[] lines = screen.Split('\n');
        int board = Array.FindIndex(lines, l => l.StartsWith("Board "));
        int[] xs = lines[board + 1].Substring(5).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        string row = lines.Skip(board + 2).First(l => l.Substring(0, 5).Trim() == z.ToString());
        return row.Substring(5 + 4 * Array.IndexOf(xs, x), 4).Trim();
    }
}

/// <summary>The full-access item owned, as only a test's own call can give it; taken back at the end.</summary>
public sealed class FullAccess : IDisposable
{
    public FullAccess() { StoreInventory.GiveItem("full_access", 1); }
    public void Dispose() { StoreInventory.GiveItem("full_access", -StoreInventory.GetItemBalance("full_access")); }
}
