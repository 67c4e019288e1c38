using Xunit;

/// <summary>The MoreApps and MoreGames scenes.</summary>
public class AppTests
{
    [Fact]
    public void MoreAppsShowsThisPlatformsAppsAndAStoreButtonOpensTheStore()
    {
        using (var s = new Session())
        {
            var output = s.Run("tap MoreApps", "wait 1", "show", "tap Google Play", "drag 400,600 -200 0", "wait 1", "show");
            var shown = Session.After(output, "show");
            Assert.Contains("Title \"Knox's Room\"", shown);
            Assert.Contains("Icon [picture 300x300]", shown);
            Assert.DoesNotContain("Spell It", shown);
            Assert.Contains("[analytics] design Button-downloadapplink-KNOXS_ROOM_ANDROID_APP_ID\n[open-url] https://play.google.com/store/apps/details?id=KNOXS_ROOM_ANDROID_APP_ID", output);
            Assert.Contains("Mark \"*\" @240,185", Session.After(output, "show", 2));
        }
    }

    [Fact]
    public void MoreGamesHandlesBackItself()
    {
        using (var s = new Session())
        {
            var output = s.Run("load MoreGames", "wait 1", "show", "key escape");
            Assert.Contains("Title \"Knox's Room\"", Session.After(output, "show"));
            Assert.Contains("[scene] loaded MainMenu", Session.After(output, "key escape"));
        }
    }
}
