/*
 * Declares session metadata (ids, SDK version, archive time, high-priority count, debug flag) with
 * deep copying, resetting, JSON round-tripping and saving into a field dictionary.
 */
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
    internal interface IGameSessionInfo
    {
        string appId { get; set; }
        string userId { get; set; }
        long sessionId { get; set; }
        string sdkVersion { get; set; }
        long archivedTime { get; set; }
        long countHighPriority { get; set; }
        bool debugDevice { get; set; }
        IGameSessionInfo DeepCopy();
        void ResetNonSessionData();
        void SaveSessionInfo(IDictionary<string, object> fields, bool allFields);
        string ToStringJson();
        bool RestoreFromJson(string jsonString);
    }
}
