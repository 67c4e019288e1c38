// Stand-in for the GameAnalytics SDK (the analytics service cannot be had here): it records each
// event and prints it.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
    public static class API
    {
        public static readonly GA_Design Design = new GA_Design();
        public static readonly GA_Error Error = new GA_Error();
    }
    /// <summary>Every event sent this run, newest last.</summary>
    public static readonly List<string> Events = new List<string>();
    internal static void Record(string line)
    {
        Events.Add(line);
        Engine.Output("[analytics] " + line);
    }
}

public class GA_Design
{
    public void NewEvent(string eventName) { GA.Record("design " + eventName); }
}

public class GA_Error
{
    public enum SeverityType { critical, error, warning, info, debug }
    public void NewEvent(SeverityType severity, string message) { GA.Record("error " + severity + " " + message); }
}

/// <summary>The SDK's JSON encoder; hands on to Newtonsoft.Json.</summary>
public static class GA_MiniJSON
{
    public static string JsonEncode(object json) { return Newtonsoft.Json.JsonConvert.SerializeObject(json); }
}
