using System;
using UnityEngine;

public static class Program
{
    /// <summary>Boots the game, then reads one command a line from standard input until quit or its end.</summary>
    public static int Main(string[] args)
    {
        Engine.Output = s => Console.WriteLine(s);
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Host.Run(line)) return 0;
        }
        Engine.Quit();
        return 0;
    }
}
