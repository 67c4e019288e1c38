/*
 * Declares read-only analytics settings (enable switch, endpoint, event counts and limits,
 * timeouts, dispatcher wait times) plus a settable debug-device flag.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal interface ISessionConfig
    {
        bool analyticsEnabled { get; }
        bool debugDevice { get; set; }
        string eventsEndPoint { get; }
        long requestNumbOfEvents { get; }
        long maxNumbOfEventInGroup { get; }
        long maxTimeoutForGrouping { get; }
        long maxNumbOfEventInQueue { get; }
        long resumeTimeoutInMillSeconds { get; }
        long[] dispatcherWaitTimeInSeconds { get; }
    }
}
