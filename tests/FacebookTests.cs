using System.Collections.Generic;
using FacebookCross.Facebook;
using UnityEngine;
using Xunit;

/// <summary>The FacebookCross client through the page stand-in, and the game's Facebook, Twitter and share jobs.</summary>
public class FacebookTests
{
    /// <summary>
    /// The request runs for two steps only. If its callback has not fired by then, the result is
    /// null.
    /// </summary>
    static RequestResult Call(InProcess g, System.Action<System.Action<RequestResult>> request)
    {
        RequestResult result = null;
        request(r => result = r);
        g.Run("run 2");
        return result;
    }

    [Fact]
    public void LogInNeedsAnAppIdAndPermissionsThenKeepsTheTokenUntilLogOut()
    {
        using (var g = new InProcess())
        {
            var fb = Facebook.GetFacebookInstance("", false);
            // Logging out first means the error below comes from the empty app id alone, whatever
            // login state the instance already holds.
            fb.LogOut();
            // The error texts are compared exactly, so their wording is part of the contract.
            Assert.Equal("FacebookAppId can not NULL", Call(g, cb => fb.LogIn(new[] { "email" }, cb)).Error);
            fb = Facebook.GetFacebookInstance("431200000000001", false);
            Assert.Equal("Permissions can not NULL", Call(g, cb => fb.LogIn(null, cb)).Error);
            Assert.Equal("First use LogIn() function", Call(g, cb => fb.GetMyFacebookName(cb)).Error);

            var login = Call(g, cb => fb.LogIn(new[] { "public_profile", "publish_actions" }, cb));
            Assert.Equal(RequestResult.RequestCompleteStatus.Success, login.RequestStatus);
            Assert.True(fb.IsUserLogin);
            Assert.Equal(new[] { "public_profile", "publish_actions" }, fb.Permissions);
            // The token lives more than 50 days from now.
            Assert.True(fb.ExpiresIn > System.DateTime.Now.AddDays(50));
            Assert.Matches("^[0-9a-f]{32}$", fb.AccessToken);
            string token = fb.AccessToken;
            fb.AccessToken = "";
            // LoadLogInInfo must restore the token from what the login saved, not from the field.
            fb.LoadLogInInfo();
            Assert.Equal(token, fb.AccessToken);

            fb.LogOut();
            Assert.False(fb.IsUserLogin);
            // LogOut also clears the saved login, so reloading it cannot log back in.
            fb.LoadLogInInfo();
            Assert.False(fb.IsUserLogin);
        }
    }

    [Fact]
    public void RequestsReachTheirOwnCallbacksWithTextBytesOrErrors()
    {
        using (var g = new InProcess())
        {
            var fb = Facebook.GetFacebookInstance("431200000000001", false);
            Call(g, cb => fb.LogIn(new[] { "public_profile" }, cb));
            RequestResult name = null, picture = null;
            // Both requests are in flight at once; each must get its own reply.
            fb.GetMyFacebookName(r => name = r);
            fb.GetMyFacebookPhoto(r => picture = r);
            g.Run("run 2");
            Assert.Matches("^\\{\"name\":\"Player \\d{4}\"\\}$", name.Text);
            Assert.Equal(50, picture.Texture.width);
            var failed = Call(g, cb => fb.RequestGet("me", cb));
            Assert.Equal("Invalid OAuth access token", failed.Error);
            // A failed request has empty Text, not null.
            Assert.Equal("", failed.Text);
            var fields = new Dictionary<string, object> { { "fields", "name" } };
            Assert.Equal(name.Text, Call(g, cb => fb.RequestGet("me", fields, cb)).Text);
            Assert.Equal(name.Text, Call(g, cb => fb.RequestGet("me", fields, cb)).Text);
            // Sending the same dictionary twice gives the same reply and leaves it with its one
            // entry. The request must not add the token or other values to the caller's
            // dictionary.
            Assert.Single(fields);
            Assert.Equal("All Params can not NULL", Call(g, cb => fb.PostMessageOnMyWall(null, null, null, cb)).Error);
            // Values are escaped, so '&', '#', '=' and '+' arrive whole and the token is not cut off.
            const string text = "tips & tricks #1 a=b+c";
            Assert.Contains("\"id\"", Call(g, cb => fb.PostMessageOnMyWall(text, "http://levels.example/level=1", null, cb)).Text);
            Assert.Contains("\"id\"", Call(g, cb => fb.PostPhotoOnMyWall(new byte[] { 1 }, cb, text)).Text);
            Assert.Contains("\"message\":\"" + text + "\",\"link\":\"http://levels.example/level=1\"", Call(g, cb => fb.RequestGet("me/feed", new Dictionary<string, object>(), cb)).Text);
            Assert.Contains("\"name\":\"" + text + "\"", Call(g, cb => fb.RequestGet("me/photos", new Dictionary<string, object>(), cb)).Text);
            // A null photo gives an Error result instead of reaching the page.
            Assert.Equal(RequestResult.RequestCompleteStatus.Error, Call(g, cb => fb.PostPhotoOnMyWall(null, cb)).RequestStatus);
            fb.LogOut();
        }
    }

    [Fact]
    public void AReplyTheHelperCannotSplitReachesNoCallback()
    {
        using (var g = new InProcess())
        {
            var fb = Facebook.GetFacebookInstance("431200000000001", false);
            Call(g, cb => fb.LogIn(new[] { "public_profile" }, cb));
            bool called = false;
            fb.GetMyFacebookId(r => called = true);
            // The broken reply arrives while the real request is pending. It must be dropped
            // without using up that request's callback, which fires on the real reply two steps
            // later.
            GameObject.Find(Facebook.helperGameObjectName).SendMessage("CallResponseComplete", "1|0|a|b");
            Assert.False(called);
            g.Run("run 2");
            Assert.True(called);
            fb.LogOut();
        }
    }

    [Fact]
    public void TheConnectButtonLogsInThroughTheGameAndOut()
    {
        using (var s = new Session())
        {
            var output = s.Run("tap Settings", "show", "tap FacebookLogin", "wait 1", "show", "tap FacebookLogin", "wait 1", "show");
            Assert.Contains("FacebookLogin [connect]", Session.After(output, "show"));
            Assert.Contains("[page] LogIn https://graph.facebook.com/oauth/authorize?client_id=431200000000001", output);
            Assert.Contains("FacebookLogin [log out]", Session.After(output, "show", 2));
            Assert.Contains("FacebookLogin [connect]", Session.After(output, "show", 3));
            // Reopening Settings must show the logged-out state.
            Assert.Contains("FacebookLogin [connect]", s.Run("tap Settings", "show"));
        }
    }

    [Fact]
    public void WithoutAnAppIdTheConnectButtonShowsANotice()
    {
        using (var g = new InProcess())
        {
            g.Run("tap Settings");
            // This setting is shared by every test in the process, so it is put back in finally
            // even when an assertion fails.
            ValviTixApplicationSettings.SharedInstance.FacebookAppId = "";
            try
            {
                g.Run("tap FacebookLogin");
                g.Run("wait 1");
                Assert.StartsWith("Missing Facebook Information", Host.MessageBoxOpen());
            }
            finally
            {
                ValviTixApplicationSettings.SharedInstance.FacebookAppId = "431200000000001";
            }
        }
    }

    [Fact]
    public void ALevelIsSharedOnFacebookTwitterAndByMail()
    {
        using (var s = new Session())
        {
            // The first Twitter tap asks to sign in and Yes signs in. Only the second tap posts.
            var output = s.Run("load PackMenu", "tap MostDownloads", "wait 1", "tap Share", "wait 1", "show",
                               "tap Facebook", "wait 1", "show", "tap Close",
                               "tap Twitter", "wait 1", "tap Yes", "tap Twitter", "tap E-mail", "tap NFC", "show");
            var connected = s.Run("tap Settings", "tap FacebookLogin", "wait 1", "key escape", "load PackMenu", "tap MostDownloads", "wait 1", "tap Share", "wait 1", "tap Facebook", "wait 1");
            var share = Session.After(output, "show");
            Assert.Contains("Thumbnail [picture 16x10]", share);
            // NFC is drawn at half alpha.
            Assert.Contains("NFC [NFC] (alpha 0.50)", share);
            // Sharing to Facebook before connecting shows a box rather than trying to post.
            Assert.Contains("message box: Cannot share to Facebook | You're not connected to Facebook.", Session.After(output, "show", 2));
            Assert.Contains("[twitter] signed in", output);
            Assert.Matches("\\[twitter\\] posted with a \\d+-byte image: Hey, check out this cool #SkateQuest puzzle at\nhttp://levels.example/level=1", output);
            Assert.Contains("[mail] to:  | subject: Check out my #SkateQuest custom level", output);
            Assert.DoesNotContain("NFCPanel", Session.After(output, "show", 3));
            Assert.Contains("[page] HttpPost https://graph.facebook.com/me/photos?message=Hey", connected);
            Assert.Contains("\"name\": \"Hey, check out this cool #SkateQuest puzzle at\\nhttp://levels.example/level=1\\nCheck out this Skate Quest level!\\n\\nhttp://download.example/skatequest\",", System.IO.File.ReadAllText(System.IO.Path.Combine(s.DataDir, "facebook-page.json")));
        }
    }

    [Fact]
    public void TheScreenshotIsCapturedAtHalfSizeAndSaved()
    {
        using (var g = new InProcess())
        {
            var file = System.IO.Path.Combine(Application.persistentDataPath, "shot.png");
            var saved = System.IO.Path.Combine(Application.persistentDataPath, "small.png");
            Thumbnail shot = null;
            bool? savedOk = null;
            ScreenshotTool.SharedInstance.CaptureAsync(file, false, true, (ok, t) => shot = t);
            g.Run("run 2");
            // Integer division: a 1001-pixel-wide screen gives a 500-pixel-wide shot.
            Assert.Equal(Screen.width / 2, shot.Width);
            Assert.Equal(Screen.height / 2, ScreenshotTool.MostRecentThumbnail.Height);
            var png = new Texture2D(1, 1);
            Assert.True(png.LoadImage(System.IO.File.ReadAllBytes(file)));
            Assert.Equal(Screen.width / 2, png.width);
            ScreenshotTool.SaveMostRecentScreenshotToFileAsync(saved, 60, 100, (ok, path) => savedOk = ok);
            g.Run("run 2");
            Assert.True(savedOk);
            Assert.True(png.LoadImage(System.IO.File.ReadAllBytes(saved)));
            // The saved copy is resized to the 60 passed in.
            Assert.Equal(60, png.width);
            bool? shotOk = null;
            // This path runs through shot.png, which is a file, so the folder cannot exist and the
            // capture must report false.
            ScreenshotTool.SharedInstance.CaptureAsync(System.IO.Path.Combine(file, "missing", "shot.png"), false, true, (ok, t) => shotOk = ok);
            g.Run("run 2");
            Assert.False(shotOk);
        }
    }
}
