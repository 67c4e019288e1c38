/*
 * Declares an event manager started with app, user and session ids that queues events and can
 * pause or resume.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal interface IEventManager
    {
        void Start(string appId, string userId, long sessionId);
        void Pause();
        void Resume();
        bool QueueEvent(AnalyticsEvent playRMEvent);
        bool IsReady();
        long GetActiveSessionId();
    }
}
