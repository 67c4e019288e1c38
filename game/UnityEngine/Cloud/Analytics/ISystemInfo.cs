/*
 * An empty interface in the analytics namespace, declaring no members at all.
 */
namespace UnityEngine.Cloud.Analytics
{
    public interface ISystemInfo
    {
    }
}
