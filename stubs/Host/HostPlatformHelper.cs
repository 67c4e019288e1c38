// Stand-in for the phone that hosts the game (the device host hands an IPlatformHelper to the game):
// mail and web launch print what they would open, settings are kept in a file in the data folder,
// the device id comes from this machine, NFC is unsupported.
using System.Collections.Generic;
using System.IO;
using BradaVik;
using Newtonsoft.Json;
using UnityEngine;

public class HostPlatformHelper : IPlatformHelper
{
    /// <summary>Whether the phone's own music player is playing: the host's state, set with GAME_SYSTEM_MUSIC=1.</summary>
    public bool SystemMusicPlaying = System.Environment.GetEnvironmentVariable("GAME_SYSTEM_MUSIC") == "1";

    static string SettingsPath { get { return Path.Combine(Application.persistentDataPath, "host-settings.json"); } }

    Dictionary<string, object> Load()
    {
        return File.Exists(SettingsPath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(SettingsPath)) ?? new Dictionary<string, object>()
            : new Dictionary<string, object>();
    }

    public bool SendMail(string subject, string recipients, string body)
    {
        Engine.Output("[mail] to: " + recipients + " | subject: " + subject + " | " + body);
        return true;
    }

    public bool LaunchWeb(string url)
    {
        Engine.Output("[web] " + url);
        return true;
    }

    public bool Vibrate(float duration)
    {
        Engine.Output("[vibrate] " + duration + " s");
        return true;
    }

    public string GetDeviceId() { return SystemInfo.deviceUniqueIdentifier; }
    public UserInfo GetUserInfo() { return new UserInfo(); }
    public bool IsNFCSupported() { return false; }

    public bool SendMessageViaNFC(string messageType, string messageBody, float timeOut, System.Action<NFCComminicationResult, object> callback) { return false; }
    public bool ReceiveMessageViaNFC(string messageType, float timeOut, System.Action<NFCComminicationResult, string> callback) { return false; }
    public bool StopSendingMessage() { return false; }
    public bool StopReceivingMessage() { return false; }

    public bool WriteSettings(Dictionary<string, object> values)
    {
        var all = Load();
        foreach (var p in values) all[p.Key] = p.Value;
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SettingsPath, JsonConvert.SerializeObject(all, Formatting.Indented));
        return true;
    }

    public Dictionary<string, object> ReadSettings(List<string> keys)
    {
        var all = Load();
        var result = new Dictionary<string, object>();
        foreach (var k in keys)
        {
            object v;
            if (all.TryGetValue(k, out v)) result[k] = v;
        }
        return result;
    }

    public bool IsSystemBackgroundMusicPreferenceOk { get; set; }
    public bool AlwaysPauseSystemBackgroundMusic { get; set; }
    public bool IsSystemBackgroundMusicPlaying { get { return SystemMusicPlaying; } }
    public void PauseSystemBackgroundMusic() { SystemMusicPlaying = false; Engine.Output("[host] system music paused"); }
    public void StopSystemBackgroundMusic() { SystemMusicPlaying = false; Engine.Output("[host] system music stopped"); }
    public void ResumeSystemBackgroundMusic() { Engine.Output("[host] system music resumed"); }
}
