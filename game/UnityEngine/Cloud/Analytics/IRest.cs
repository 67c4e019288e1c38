/*
 * Declares a REST executor that takes a parameter object; RestVerb lists GET and POST.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal enum RestVerb
    {
        Get,
        Post
    };

    internal interface IRest
    {
        void Execute(RestParams restParams);
    }
}
