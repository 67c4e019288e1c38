/*
 * Declares a factory producing ISessionEventQueue instances.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal interface ISessionEventQueueFactory
    {
        ISessionEventQueue CreateSessionEventQueue();
    }
}
