/*
 * Declares creation of session info, either with no arguments or from app, user and session ids
 * and a platform name.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal interface IGameSessionInfoFactory
    {
        IGameSessionInfo CreateSessionInfo();
        IGameSessionInfo CreateSessionInfo(string appId, string userId, long sessionId, string platformName);
    }
}
