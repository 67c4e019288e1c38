/*
 * Declares a source that hands out event blocks as strings with their counts and is then told
 * which counts were consumed.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal interface IDataProducer
    {
        int GetTotalNumbOfEvents();
        bool ShouldWaitForGroupedData();
        string GetDataBlock(int requestedNumbOfEvents, out int numbOfEvents, out int numbOfHighPriority);
        void OnDataBlockConsumed(int numbOfEvents, int numbOfHighPriority);
    }
}
