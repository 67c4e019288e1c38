using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program (the player) as a person would, in a data folder of its own, types the
/// commands and returns what it printed.
/// </summary>
public sealed class Session : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>The dice's seed (GAME_RANDOM_SEED), so a game can be replayed.</summary>
    public int Seed = 1;
    /// <summary>Whether the phone plays its own music (GAME_SYSTEM_MUSIC).</summary>
    public bool SystemMusic;
    /// <summary>Until the player registers, each start shows the profile pane over the main menu; the player answers Later.</summary>
    public bool AnswerProfileLater = true;

    public string Run(params string[] commands)
    {
        var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        psi.Environment["GAME_DATA_DIR"] = DataDir;
        psi.Environment["GAME_RANDOM_SEED"] = Seed.ToString();
        psi.Environment["GAME_SYSTEM_MUSIC"] = SystemMusic ? "1" : "0";
        using (var p = Process.Start(psi))
        {
            if (AnswerProfileLater) p.StandardInput.WriteLine("tap Later");
            foreach (var c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.Close();
            var err = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(output); }
            return output + err.Result;
        }
    }

    /// <summary>The printed lines after the echo of the given command (its n-th occurrence, from 1).</summary>
    public static string After(string output, string command, int occurrence = 1)
    {
        int at = -1;
        for (int i = 0; i < occurrence; i++) at = output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
        Assert.True(at >= 0, "command not echoed: " + command);
        int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
        return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
    }

    public static void NoErrors(string output)
    {
        var bad = output.Split('\n').Where(l => l.StartsWith("[error]") || l.StartsWith("[exception]")).ToList();
        Assert.True(bad.Count == 0, string.Join("\n", bad));
    }

    public void Dispose()
    {
        try { if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
