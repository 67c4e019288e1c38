using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The start run inside the test process, for tests that set up a position on the board the
/// program built and then act on it through the same typed commands.
/// </summary>
public sealed class InProcess : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "game-inproc-" + Guid.NewGuid().ToString("N"));
    readonly StringBuilder output = new StringBuilder();

    public InProcess(int seed = 1)
    {
        Application.persistentDataPath = dir;
        Engine.Output = s => { lock (output) output.AppendLine(s); };
        Host.Start();
        // A first start shows the profile pane over the main menu; the player answers Later.
        Host.Run("tap Later");
        UnityEngine.Random.seed = seed;
    }

    /// <summary>Runs one command and returns what it printed.</summary>
    public string Run(string command)
    {
        int at = output.Length;
        Host.Run(command);
        return output.ToString(at, output.Length - at);
    }

    public static T Get<T>(string objectName) where T : Component
    {
        return GameObject.Find(objectName).GetComponent<T>();
    }

    public void Dispose()
    {
        // The scene goes while this data folder is still the game's, so what it saves on the way stays here.
        Engine.Reset();
        try { if (Directory.Exists(dir)) Directory.Delete(dir, true); } catch (IOException) { }
    }
}
