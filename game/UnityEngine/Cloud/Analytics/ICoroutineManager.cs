/*
 * Declares a manager that wraps IEnumerator tasks as ICoroutines, lists the ones it holds, and
 * builds wait objects from a timeout.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
    public interface ICoroutineManager
    {
        List<ICoroutine> coroutines { get; }
        ICoroutine StartCoroutine(IEnumerator task);
        object newWaitForSeconds(long timeout);
    }
}
