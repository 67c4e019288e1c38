/*
 * Declares callbacks for app pause and resume, clicks, key presses and loaded levels.
 */
namespace UnityEngine.Cloud.Analytics
{
    public interface IGameObserverListener
    {
        void OnAppPause();
        void OnAppResume();
        void OnClick();
        void OnKey();
        void OnLevelWasLoaded(int level);
    }
}
