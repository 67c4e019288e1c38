/*
 * Declares archiving of a session's info together with its event queue, and reading an archive
 * back as a queue plus session info through an out parameter, or deleting it.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal interface IArchiveManager
    {
        void ArchiveSession(IGameSessionInfo gameSessionInfo, ISessionEventQueue sessionEventQueue);
        void DeleteArchiveSession(IGameSessionInfo gameSessionInfo);
        ISessionEventQueue GetFirstArchiveSession(out IGameSessionInfo gameSessionInfo);
        ISessionEventQueue GetArchiveSession(IFileStore archiveFileStore, out IGameSessionInfo gameSessionInfo);
        IFileStore GetFirstArchive();
    }
}
