/*
 * Declares lifecycle control for a dispatcher: start, pause, resume and allowing dispatch.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal interface IDataDispatcher
    {
        void Start();
        void Pause();
        void Resume();
        void AllowDispatch();
    }
}
