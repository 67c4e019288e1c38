/*
 * Declares a queue of string events that can be saved to and restored from a file store by name,
 * and read or purged by count.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal interface ISessionEventQueue
    {
        int Count { get; }
        void QueueEvent(string eventData);
        void SaveToFile(IFileStore fileStore, string name);
        bool RestoreFromFile(IFileStore fileStore, string name);
        void PurgeQueue();
        void PurgeItems(int numbOfItems);
        string[] GetItems(int numbOfItems);
    }
}
