/*
 * An empty class in the analytics namespace, declaring no members at all.
 */
namespace UnityEngine.Cloud.Analytics
{
    public class AnalyticsEvent
    {
    }
}
