/*
 * Calls the BradaVik library's static helpers directly, without starting the game:
 * persistentDataPath points at a per-test temp folder and every printed line is collected in
 * printed. The library keeps its helpers, reviewer, social object, ads and live tiles in static
 * state. Dispose therefore clears PlatformHelper and AppReviewer, and the assembly-wide setting in
 * Session.cs keeps tests from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BradaVik;
using BradaVik.Ad;
using Xunit;

/// <summary>BradaVik, the platform library, against the host's stand-ins that the start hands in.</summary>
public class PlatformLibraryTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "game-lib-" + Guid.NewGuid().ToString("N"));
    readonly List<string> printed = new List<string>();

    public PlatformLibraryTests()
    {
        UnityEngine.Application.persistentDataPath = dir;
        UnityEngine.Engine.Output = s => printed.Add(s);
    }

    public void Dispose()
    {
        // Reset to null so a later test starts with neither; the review test's first check relies
        // on having no reviewer.
        Utility.PlatformHelper = null;
        Utility.AppReviewer = null;
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    [Fact]
    public void PlatformCallsGoThroughTheHandedInHelperAndFailWithoutOne()
    {
        Utility.PlatformHelper = null;
        Assert.False(Utility.SendMail("s", "a@b.c", "body"));
        Assert.Empty(Utility.ReadSettings(new List<string> { "k" }));
        // With no helper, mail fails, reading settings returns an empty result and the device id
        // falls back to a fixed string.
        Assert.Equal("FakePCDeviceId", Utility.GetDeviceId());

        Utility.PlatformHelper = new HostPlatformHelper();
        Assert.True(Utility.SendMail("Level", "friend@example.com", "try it"));
        Assert.Contains("[mail] to: friend@example.com | subject: Level | try it", printed);
        Assert.True(Utility.WriteSettings(new Dictionary<string, object> { { "k", 3 } }));
        // 3L is expected because the value comes back as a long, though an int was written.
        Assert.Equal(3L, Utility.ReadSettings(new List<string> { "k", "missing" })["k"]);
        Assert.Equal(UnityEngine.SystemInfo.deviceUniqueIdentifier, Utility.GetDeviceId());
    }

    [Fact]
    public void AReviewGoesThroughTheReviewerAndIsRemembered()
    {
        Assert.False(Utility.ReviewApp("app", true));
        var helper = new HostPlatformHelper();
        Utility.AppReviewer = new HostAppReviewer(helper);
        Assert.False(Utility.IsAppReviewed);
        Assert.True(Utility.ReviewApp("app", true));
        // A second reviewer built on the same helper reports the app as reviewed, so the flag is
        // kept through the helper and not in the reviewer instance.
        Assert.True(new HostAppReviewer(helper).IsAppReviewed);
    }

    [Fact]
    public void TheDefaultSocialReportsFailureUntilACallerReplacesIt()
    {
        bool? loggedIn = null;
        ISocial social = new ISocialDefault();
        // The default implementation answers the callback with false before FacebookLogin returns.
        social.FacebookLogin("id", "email", ok => loggedIn = ok);
        Assert.False(loggedIn);
        Assert.False(social.IsFacebookConnected);
        var before = Utility.Social;
        Utility.Social = social;
        Assert.Same(social, Utility.Social);
        // Restored so the replaced social object does not carry into other tests.
        Utility.Social = before;
    }

    [Fact]
    public void SettingsHooksReachTheHostsDelegates()
    {
        var store = new Dictionary<string, object>();
        ApplicationHelper.OnWriteSettings = v => { foreach (var p in v) store[p.Key] = p.Value; };
        ApplicationHelper.OnReadSettings = v => { foreach (var k in v.Keys.ToList()) if (store.ContainsKey(k)) v[k] = store[k]; };
        ApplicationHelper.WriteSettings(new Dictionary<string, object> { { "a", 1 } });
        // The read dictionary names its keys with null values, and the read hook fills in those it
        // finds in store.
        var read = new Dictionary<string, object> { { "a", null } };
        ApplicationHelper.ReadSettings(read);
        Assert.Equal(1, read["a"]);
        ApplicationHelper.OnWriteSettings = null;
        ApplicationHelper.OnReadSettings = null;
    }

    [Fact]
    public void AdsRegisterBannersByReferenceAndRefuseMissingKeys()
    {
        var id = AdManager.ShowAd(new Dictionary<string, string> { { "appid", "a" }, { "adunitid", "u" }, { "adtype", "portrait" } });
        Assert.Equal(AdType.Portrait, AdManager.AdList[id].AdType);
        Assert.False(AdManager.IsAdVisible(id));
        AdManager.SetAdVisible(id, true);
        Assert.True(AdManager.IsAdVisible(id));
        // A banner needs appid, adunitid and adtype; leaving keys out throws KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => AdManager.ShowAd(new Dictionary<string, string> { { "appid", "a" } }));

        Assert.Throws<Exception>(() => AdManager.InitializeVideoAd(new Dictionary<string, string> { { "appid", "a" } }));
        Assert.True(AdManager.InitializeVideoAd(new Dictionary<string, string> { { "appid", "a" }, { "videoadunitid", "v" }, { "videoadcontentid", "c" } }));
        // Video setup has three outcomes. appid alone throws a plain Exception, which
        // Assert.Throws needs as the exact type; all three keys succeed; an empty dictionary
        // returns false.
        Assert.False(AdManager.InitializeVideoAd(new Dictionary<string, string>()));
        AdManager.ShowVideoAd();
        Assert.Equal(AdvertisingState.PlayRequested, AdManager.VideoAdvertisingState);
    }

    [Fact]
    public void LiveTilesLiveOnTheStartScreen()
    {
        var data = new CycleTileData { Count = 2, CycleImages = new List<Uri> { new Uri("Assets/a.png", UriKind.Relative) } };
        data.Title = "Ludo";
        // The empty id exists from the start but cannot be removed (last assert); "levels" must be
        // created before an update to it succeeds.
        Assert.True(LiveTileManager.IsLiveTileExists(""));
        Assert.False(LiveTileManager.UpdateLiveTile("levels", data, null));
        Assert.False(LiveTileManager.IsLiveTileExists("levels"));
        Assert.True(LiveTileManager.CreateLiveTile("levels", data, new Uri("/MainPage.xaml", UriKind.Relative)));
        Assert.True(LiveTileManager.IsLiveTileExists("levels"));
        Assert.True(LiveTileManager.UpdateLiveTile("levels", new FlipTileData { Count = 5 }, null));
        Assert.Equal(5, PhoneHost.StartScreen.Get("levels").Count);
        // Cycle, flip and iconic data all update the same tile.
        Assert.True(LiveTileManager.UpdateLiveTile("levels", new IconicTileData(), null));
        Assert.True(LiveTileManager.RemoveLiveTile("levels"));
        Assert.False(LiveTileManager.IsLiveTileExists("levels"));
        Assert.False(LiveTileManager.RemoveLiveTile(""));
    }

    [Fact]
    public void FilesRandomBytesAndSharing()
    {
        FileIO.WriteAllBytes("a/b.bin", new byte[] { 1, 2 });
        Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(dir, "a", "b.bin")));
        var tilePath = FileIO.CreateFileForLiveTile("t.png", new byte[] { 3 });
        Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(tilePath));
        Assert.Contains(Path.Combine("Shared", "ShellContent"), tilePath);

        var buffer = new byte[64];
        Security.GetRNGCryptoBytes(buffer);
        // At least one of the 64 bytes must be nonzero; the chance that 64 random bytes are all
        // zero is 2^-512.
        Assert.Contains(buffer, b => b != 0);

        // ShareImage writes the bytes under persistentDataPath and, like Tweet, records an entry
        // in PhoneHost.ShareTasks.Shared.
        BradaVik.Social.ShareImage("shot.png", new byte[] { 9 });
        Assert.True(File.Exists(Path.Combine(dir, "shot.png")));
        BradaVik.Social.Tweet("Ludo", "http://x", "won");
        Assert.Contains("tweet: Ludo | http://x | won", PhoneHost.ShareTasks.Shared);
        Assert.Contains("image: " + Path.Combine(dir, "shot.png"), PhoneHost.ShareTasks.Shared);
    }
}
