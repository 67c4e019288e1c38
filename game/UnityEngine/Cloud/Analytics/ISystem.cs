/*
 * Declares a source of random long values.
 */
namespace UnityEngine.Cloud.Analytics
{
    public interface ISystem
    {
        long GetLongRandom();
    }
}
