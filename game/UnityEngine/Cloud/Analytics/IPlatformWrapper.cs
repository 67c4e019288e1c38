/*
 * Combines the application, system, system-info and web-request factory interfaces with app
 * version, bundle, install-mode and rooted-device queries.
 */
namespace UnityEngine.Cloud.Analytics
{
    public interface IPlatformWrapper : IApplication, ISystem, ISystemInfo, IWWWFactory
    {
        string appVersion { get; }
        string appBundleIdentifier { get; }
        string appInstallMode { get; }
        bool isRootedOrJailbroken { get; }
    }
}
