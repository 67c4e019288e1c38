/*
 * Startup scene: initialises SceneManager, applies the configured frame rate, then loads MainMenu
 * asynchronously.
 */
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
    void Awake()
    {
        SceneManager.Initialize();

        Application.targetFrameRate = SettingsManager.TargetFramerate;

        Application.LoadLevelAsync("MainMenu");
    }

    void Start()
    {
    }
}
