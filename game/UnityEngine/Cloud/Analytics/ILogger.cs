/*
 * Declares a logger that takes a message with a level from None through Info.
 */
namespace UnityEngine.Cloud.Analytics
{
    public enum LogLevelInternal
    {
        None,
        Error,
        Warning,
        Info
    };

    public interface ILogger
    {
        void Log(LogLevelInternal logLevel, string message);
    }
}
