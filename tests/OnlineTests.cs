/*
 * Exercises the online services end to end. A Session test can restart the game and then inspect
 * the server's saved state in puzzlebank-server.json or the local playerprefs.txt, because each
 * Run call is a new start sharing one DataDir. InProcess tests instead read static fields and call
 * PuzzleBank.SharedInstance directly, and "run 1" lets the queued requests reach their callbacks
 * before the asserts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValviTix.Services;
using Xunit;

/// <summary>Online services against the stand-in server: the player's profile, the account, the level lists.</summary>
public class OnlineTests
{
    /// <summary>
    /// Fourteen backspace escapes for the typed-text command, put ahead of each new gamer tag so
    /// the text already in the field is cleared first.
    /// </summary>
    const string ClearTag = "type \\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b";

    [Fact]
    public void ANewDeviceGetsTheProfilePaneAndAPairedOneItsProfileBack()
    {
        using (var s = new Session { AnswerProfileLater = false })
        {
            // These are three separate starts: the first shows the profile pane and answers Ok,
            // and the second must greet the player instead. The third runs after the local prefs
            // file is deleted.
            var first = s.Run("wait 1", "show", "tap Ok", "wait 1");
            Assert.Contains("Title \"Choose your gamer tag\"", Session.After(first, "show"));
            var second = s.Run("wait 1", "show");
            Assert.Contains("Text \"Hi Player", Session.After(second, "show"));
            Assert.DoesNotContain("Choose your gamer tag", Session.After(second, "show"));
            Assert.Contains("\"lastcheckindate\"", File.ReadAllText(Path.Combine(s.DataDir, "puzzlebank-server.json")));
            // The local profile is gone (a new install); the server still pairs this device with it.
            File.Delete(Path.Combine(s.DataDir, "playerprefs.txt"));
            var third = s.Run("wait 1", "show");
            Assert.Contains("Text \"Hi Player", Session.After(third, "show"));
            Assert.DoesNotContain("Choose your gamer tag", Session.After(third, "show"));
        }
    }

    [Fact]
    public void TheWelcomePaneRegistersAGamerTagAndTellsATakenOne()
    {
        using (var s = new Session { AnswerProfileLater = false })
        {
            var output = s.Run("wait 1", "tap ProfilePane/GamerTag", ClearTag + "LudoFan\\n", "tap Ok", "wait 1", "show",
                               "tap ProfilePane/GamerTag", ClearTag + "\\n", "tap Ok", "wait 1", "show",
                               "tap ProfilePane/GamerTag", ClearTag + "Tokens\\n", "tap Ok", "wait 1", "show");
            Assert.Contains("Player name already exists.", Session.After(output, "show"));
            Assert.Contains("Invalid name.", Session.After(output, "show", 2));
            Assert.Contains("Text \"Welcome Tokens!\"", Session.After(output, "show", 3));
            Assert.Contains("\"gamertag\": \"Tokens\"", File.ReadAllText(Path.Combine(s.DataDir, "puzzlebank-server.json")));
        }
    }

    [Fact]
    public void TheAccountPanelSignsInRegistersUpdatesAndDeletes()
    {
        using (var s = new Session())
        {
            // The passcode gets eight backspaces before "wrong" but five before "ludo123", since
            // "wrong" is five characters long; Ok closes the failed sign-in's box before the
            // second try.
            var output = s.Run("tap Settings",
                "tap Account/GamerTag", ClearTag + "LudoFan\\n", "tap Account/Passcode", "type \\b\\b\\b\\b\\b\\b\\b\\bwrong\\n", "tap SignIn", "wait 1", "show", "tap Ok",
                "tap Account/Passcode", "type \\b\\b\\b\\b\\bludo123\\n", "tap SignIn", "wait 1", "show", "tap Close", "wait 1",
                "tap Account/GamerTag", ClearTag + "LudoKing\\n", "wait 1", "tap Update", "wait 1", "show", "tap Close", "wait 1",
                "tap Delete", "wait 1", "tap Yes", "wait 1", "show");
            Assert.Contains("message box: Cannot sign in | Invalid password.", Session.After(output, "show"));
            // A message box prints as "title | text", so an empty title leaves two spaces after
            // the colon.
            Assert.Contains("message box:  | Hi LudoFan! / Enjoy the game!", Session.After(output, "show", 2));
            Assert.Contains("message box: Success | Your account is updated.", Session.After(output, "show", 3));
            var deleted = Session.After(output, "show", 4);
            Assert.Contains("message box: Success | Player info deleted.", deleted);
            Assert.Contains("SignIn [Sign in]", deleted);
            // After deletion the server's file holds no deviceid key, and the panel offers Sign in
            // again.
            Assert.DoesNotContain("\"deviceid\"", File.ReadAllText(Path.Combine(s.DataDir, "puzzlebank-server.json")));
        }
    }

    [Fact]
    public void TheOnlineListsFillThePanelAndSayWhenEmpty()
    {
        using (var s = new Session())
        {
            // Three lists are opened from the pack menu: most downloads returns three levels,
            // Today returns none and so shows "No level found.", and staff picks returns two.
            var output = s.Run("load PackMenu", "tap MostDownloads", "wait 1", "show", "tap Back", "tap Today", "wait 1", "show", "tap Close", "tap Back", "tap StaffPicks", "wait 1", "show");
            var most = Session.After(output, "show");
            Assert.Contains("Subtitle \"3 most downloaded levels.\"", most);
            Assert.Contains("Rank \"# 1\" @240,572", most);
            Assert.Contains("Downloads \"140\"", most);
            Assert.Contains("Thumbnail [picture 16x10]", most);
            Assert.Contains("message box:  | No level found.", Session.After(output, "show", 2));
            // Checked against the whole output, as the tile line is not tied to one show.
            Assert.Contains("[tile] (app tile): cycle \"Skate Quest\"", output);
            Assert.Contains("Subtitle \"Our staffs really like this 2 level.\"", Session.After(output, "show", 3));
        }
    }

    [Fact]
    public void RefreshFetchesAgainAtMostOnceInThreeMinutes()
    {
        using (var g = new InProcess())
        {
            g.Run("load PackMenu");
            g.Run("tap Most downloaded");
            g.Run("wait 1");
            // A first fetch stamps MostDownloadListDate; a Refresh straight after leaves the stamp
            // unchanged, so no second fetch ran.
            var fetched = MostDownloadLevelsScene.MostDownloadListDate;
            Assert.NotEqual(System.DateTime.MinValue, fetched);
            g.Run("tap Refresh");
            g.Run("wait 1");
            Assert.Equal(fetched, MostDownloadLevelsScene.MostDownloadListDate);

            // An empty weekly list is no fetch to keep: the next refresh asks again.
            g.Run("tap Back");
            g.Run("tap This week");
            g.Run("wait 1");
            // The weekly list comes back empty, so its date stays MinValue. Closing the box leaves
            // none open, and the next Refresh fetches again and reopens "No level found."
            Assert.Equal(System.DateTime.MinValue, MostDownloadLevelsScene.WeeklyListDate);
            g.Run("tap Close");
            g.Run("wait 1");
            Assert.Null(Host.MessageBoxOpen());
            g.Run("tap Refresh");
            g.Run("wait 1");
            Assert.StartsWith(" | No level found.", Host.MessageBoxOpen());
        }
    }

    [Fact]
    public void ALevelIsLikedOnceAndASecondLikeIsTold()
    {
        using (var s = new Session { AnswerProfileLater = false })
        {
            // The profile pane is answered Ok before liking; the first Like makes the count read
            // 13, and the second is refused with a message.
            var output = s.Run("wait 1", "tap Ok", "wait 1", "load PackMenu", "tap MostDownloads", "wait 1", "tap Like", "wait 1", "show", "tap Like", "wait 1", "show");
            Assert.Contains("Likes \"13\"", Session.After(output, "show"));
            Assert.Contains("message box:  | You already liked this puzzle.", Session.After(output, "show", 2));
        }
    }

    [Fact]
    public void TheAdminSceneRegistersAnAppAndShowsItsId()
    {
        using (var s = new Session())
        {
            var output = s.Run("load PuzzleBankAdmin", "show", "click Register", "wait 1", "show");
            // The AppID is matched as 36 hex digits and dashes, the layout of a GUID; the second
            // show is the one after Register.
            Assert.Matches("message box: Success \\| New app is created / AppID:[0-9a-f-]{36} / AppName:", Session.After(output, "show", 2));
        }
    }

    [Fact]
    public void TheLeaderboardSceneListsTheBoardBestFirst()
    {
        using (var s = new Session())
        {
            var output = s.Run("tap Leaderboard", "wait 1", "show");
            // Five seeded players in falling score order, one per line; each .* allows other text
            // on the same line.
            Assert.Matches(@"\[seed-player-1  420\].*\n.*\[seed-player-2  310\].*\n.*\[seed-player-3  275\].*\n.*\[seed-player-4  150\].*\n.*\[seed-player-5  95\]", Session.After(output, "show"));
        }
    }

    [Fact]
    public void ASubmittedScoreTakesItsPlaceInTheNextLeaderboard()
    {
        using (var g = new InProcess())
        {
            ServiceResponse<SimpleBoolResult> submitted = null;
            ServiceResponse<List<Leaderboard>> board = null;
            PuzzleBank.SharedInstance.SubmitScore("new-player", score1: 300, callback: r => submitted = r);
            g.Run("run 1");
            // start counts from zero: with 300 added, the board runs 420, 310, 300, 275, 150, 95,
            // so start 1 with count 3 skips 420 and yields the three entries checked below.
            PuzzleBank.SharedInstance.GetLeaderboard(start: 1, count: 3, callback: r => board = r);
            g.Run("run 1");
            Assert.True(submitted.Data.Succeeded);
            Assert.Equal(new[] { "seed-player-2 310", "new-player 300", "seed-player-3 275" }, board.Data.Select(e => e.playerid + " " + e.score));
            // A score may be sent without a callback.
            var output = UnityEngine.Engine.Output;
            var logged = new System.Text.StringBuilder();
            UnityEngine.Engine.Output = line => logged.AppendLine(line);
            PuzzleBank.SharedInstance.SubmitScore("quiet-player", score1: 10);
            UnityEngine.Engine.Output = output;
            Assert.DoesNotContain("[exception]", logged.ToString());
        }
    }

    [Fact]
    public void APromoCodeGivesItsGoodsOnceThenIsUsed()
    {
        using (var g = new InProcess())
        {
            var answers = new List<PromoData>();
            // All three redemptions are queued before a single "run 1", and the answers are
            // checked in call order. The first use redeems, the repeat is Used with no goods, and
            // the unknown code is Unknown.
            foreach (var code in new[] { "LUDO-FRIENDS", "LUDO-FRIENDS", "NO-SUCH-CODE" })
                PuzzleBank.SharedInstance.RedeemPromoCode(code, "seed-player-1", r => answers.Add(r.Data));
            g.Run("run 1");
            Assert.Equal(new[] { PromoCodeStatus.Redeemed, PromoCodeStatus.Used, PromoCodeStatus.Unknown }, answers.Select(a => a.CodeStatus));
            Assert.Equal("Hints 5", answers[0].VirtualGoods.Single().Name + " " + answers[0].VirtualGoods.Single().Value);
            Assert.Null(answers[1].VirtualGoods);
        }
    }
}
