/*
 * Declares an IEnumerator that can be started, paused and stopped and that reports one of three
 * states.
 */
using System.Collections;

namespace UnityEngine.Cloud.Analytics
{
    public enum CoroutineState
    {
        Stopped,
        Running,
        Paused
    }

    public interface ICoroutine : IEnumerator
    {
        CoroutineState getState();
        void Start();
        void Pause();
        void Stop();
    }
}
