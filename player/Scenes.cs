using System.Collections.Generic;
using UnityEngine;
using static Kit;

/// <summary>
/// What each scene of the game holds, built in code as the editor would have laid it out. The
/// first registered scene is the boot scene (build index 0).
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("GameBoardScene", BoardScenes.Board);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("GameSetupScene", BoardScenes.GameSetup);
        Engine.RegisterScene("SeatMenu", BoardScenes.SeatMenu);
        Engine.RegisterScene("ModelViewer", BoardScenes.ModelViewer);
        Engine.RegisterScene("Settings", ControlScenes.Settings);
        Engine.RegisterScene("Tutorial", ControlScenes.Tutorial);
        Engine.RegisterScene("About", ControlScenes.About);
        Engine.RegisterScene("Leaderboard", ControlScenes.Leaderboard);
        OnlineScenes.Register();
        StoreScenes.Register();
        AppScenes.Register();
    }

    static void Loading()
    {
        Add<LoadingScene>(Obj("Loading"));
        Add<OOBE>(Obj("OOBE"));
    }

    /// <summary>A scene that holds its scene script and the common objects, with a title.</summary>
    static T Plain<T>(string name) where T : SceneBase
    {
        Common();
        var root = Obj(name);
        Text("Title", root.transform, 0, 5f, name);
        return Add<T>(root, s => s.SceneName = name);
    }

    static void MainMenu()
    {
        Common();
        var root = Obj("MainMenu");
        Text("Title", root.transform, 0, 5.5f, "Ludo");
        var buttons = new[]
        {
            new[] { "Play", "OnPlayButtonClicked" }, new[] { "Store", "OnStoreButtonClicked" },
            new[] { "Settings", "OnSettingsButtonClicked" }, new[] { "MoreGames", "OnMoreGamesButtonClicked" },
            new[] { "MoreApps", "OnMoreAppsButtonClicked" }, new[] { "Help", "OnHelpButtonClicked" },
            new[] { "Info", "OnInfoButtonClicked" }, new[] { "Leaderboard", "OnLeaderboardButtonClicked" },
            new[] { "Review", "OnReviewButtonClicked" },
        };
        for (int i = 0; i < buttons.Length; i++)
            Button(buttons[i][0], root.transform, 0, 4f - i * 1.1f, buttons[i][0], buttons[i][1]);
        OnlineScenes.PlayerPanel(root.transform);
        Add<MainMenuScene>(root, s => s.SceneName = "MainMenu");
        // Back on the main menu leaves the app, after an open message box.
        Add<BackButtonHandler>(root, b => b.CloseApp = true);
    }
}
