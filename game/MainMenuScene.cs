/*
 * Main menu scene in which each button handler either loads another scene through LevelLoader,
 * which records the current scene as the back target, or asks ValviTix.ReviewManager for an app
 * review. RunOnce is a static flag set on the first awake and kept across later loads of the menu.
 */
using UnityEngine;
using System;

public class MainMenuScene : SceneBase
{
    public Transform logo;

    public static bool RunOnce = false;

    #region SceneBase overrides

    protected override void OnAwakeOverride()
    {
        base.OnAwakeOverride();

        // Because the flag is static, it stays true for the rest of the session after the first
        // menu load.
        if (RunOnce == false)
        {
            RunOnce = true;
        }
    }

    protected override void OnStartOverride()
    {
        base.OnStartOverride();

        try
        {
            
        }
        catch (Exception)
        {

        }
    }

    #endregion  
    #region Event handlers

    void OnSettingsButtonClicked()
    {
        LevelLoader.LoadLevel("Settings", null, false);
    }

    void OnStoreButtonClicked()
    {
        LevelLoader.LoadLevel("Store", null, false);
    }

    /// <summary>
    /// This handler and OnMoreAppsButtonClicked send the same event name and load the same MoreApps
    /// scene.
    /// </summary>
    void OnMoreGamesButtonClicked()
    {
        GA.API.Design.NewEvent("MainMenu.MoreGames button clicked");

        LevelLoader.LoadLevel("MoreApps", null, false);
    }

    void OnMoreAppsButtonClicked()
    {
        GA.API.Design.NewEvent("MainMenu.MoreGames button clicked");

        LevelLoader.LoadLevel("MoreApps", null, false);
    }

    void OnHelpButtonClicked()
    {
        LevelLoader.LoadLevel("Tutorial", null, false);
    }

    void OnInfoButtonClicked()
    {
        LevelLoader.LoadLevel("About", null, false);
    }

    /// <summary>
    /// Play opens the game setup scene rather than going straight into a level.
    /// </summary>
    void OnPlayButtonClicked()
    {
        LevelLoader.LoadLevel("GameSetupScene", null, false);
    }

    void OnLeaderboardButtonClicked()
    {
        LevelLoader.LoadLevel("Leaderboard", null, false);
    }

    void OnReviewButtonClicked()
    {
        ValviTix.ReviewManager.ReviewApp(null);
    }

    #endregion
}
