/*
 * Each test starts the player in its own data folder through Session, sends all its commands in
 * one run, and checks the printed log by cutting out the lines that follow each command's echo
 * with Session.After.
 */
using Xunit;

/// <summary>Boot, the main menu's buttons and the Back key, run from the start.</summary>
public class NavigationTests
{
    [Fact]
    public void BootLoadsTheMainMenuWithTheSettingsFrameRate()
    {
        using (var s = new Session())
        {
            var output = s.Run("show");
            // The frame-rate line must come directly before the MainMenu load, and the whole
            // output must open with the Loading scene, even though Session types "tap Later" ahead
            // of "show".
            Assert.Contains("[app] target frame rate 60\n[scene] loaded MainMenu", output);
            Assert.StartsWith("[scene] loaded Loading", output);
            Session.NoErrors(output);
        }
    }

    /// <summary>
    /// Each row pairs a main-menu button with the scene it opens; Help opens Tutorial and Info
    /// opens About, so the two names differ in those rows.
    /// </summary>
    [Theory]
    [InlineData("Play", "GameSetupScene")]
    [InlineData("Store", "Store")]
    [InlineData("Settings", "Settings")]
    [InlineData("MoreApps", "MoreApps")]
    [InlineData("Help", "Tutorial")]
    [InlineData("Info", "About")]
    [InlineData("Leaderboard", "Leaderboard")]
    public void EachMenuButtonLoadsItsSceneAndBackReturns(string button, string scene)
    {
        using (var s = new Session())
        {
            var output = s.Run("tap " + button, "key escape");
            Assert.Contains("[scene] loaded " + scene, Session.After(output, "tap " + button));
            Assert.Contains("[scene] loaded MainMenu", Session.After(output, "key escape"));
        }
    }

    [Fact]
    public void MoreGamesLogsItsEventAndOpensMoreApps()
    {
        using (var s = new Session())
        {
            var tap = Session.After(s.Run("tap MoreGames"), "tap MoreGames");
            Assert.Contains("[analytics] design MainMenu.MoreGames button clicked", tap);
            Assert.Contains("[scene] loaded MoreApps", tap);
        }
    }

    [Fact]
    public void ReviewRunsThroughTheHostsReviewer()
    {
        using (var s = new Session())
        {
            Assert.Contains("[review] store review page", Session.After(s.Run("tap Review"), "tap Review"));
        }
    }
}
