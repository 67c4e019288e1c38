using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The game's own controls on the scenes that hold them.</summary>
public class ControlTests
{
    /// <summary>
    /// Regex.Escape makes the brackets in "[audio]" match as plain text rather than as a character
    /// class. Only non-overlapping matches are counted.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    [Fact]
    public void AButtonClicksOnceWhetherHeldOrTappedThroughEasyTouch()
    {
        using (var s = new Session())
        {
            var output = s.Run("tap Settings", "press LevelGoal", "run 20", "release", "tap Back");
            // A held finger is one press, not one every frame.
            Assert.Equal(1, Count(Session.After(output, "run 20"), "[audio] play ButtonClicked") + Count(Session.After(output, "press LevelGoal"), "[audio] play ButtonClicked"));
            // Back is an EasyTouch button: it clicks on touch up.
            Assert.Contains("[scene] loaded MainMenu", Session.After(output, "tap Back"));
        }
    }

    [Fact]
    public void ACheckboxTogglesAndItsSettingOutlivesTheStart()
    {
        using (var s = new Session())
        {
            // The first run ticks the box once, so the saved setting is on when the next run
            // starts.
            var first = s.Run("tap Settings", "tap LevelGoal", "show");
            Assert.Contains("LevelGoal [Show the level goal]", Session.After(first, "show"));
            Assert.Contains("Mark \"[x]\" @105,671", Session.After(first, "show"));
            // The first show comes before the tap, so the mark it finds is the setting kept from
            // the run before. The tap after it must clear the mark.
            var second = s.Run("tap Settings", "show", "tap LevelGoal", "show");
            Assert.Contains("Mark \"[x]\" @105,671", Session.After(second, "show"));
            Assert.DoesNotContain("Mark \"[x]\" @105,671", Session.After(second, "show", 2));
        }
    }

    [Fact]
    public void TheRadioGroupKeepsOneChecked()
    {
        using (var s = new Session())
        {
            // GoalOn is tapped twice, so a second tap on the checked option must leave it checked
            // rather than toggle it off.
            var shown = Session.After(s.Run("tap Settings", "tap GoalOff", "tap GoalOn", "tap GoalOn", "show"), "show");
            Assert.Contains("Mark \"[x]\" @105,609", shown);
            // No mark may appear anywhere else on the same row.
            Assert.DoesNotContain("@289,609", shown);
        }
    }

    [Fact]
    public void DraggingTheSliderThumbSetsAndKeepsTheValue()
    {
        using (var s = new Session())
        {
            // The thumb moves left by 100 pixels. The second run opens Settings afresh, so finding
            // the same position there shows the value was saved, not just drawn.
            var first = s.Run("tap Settings", "drag MusicVolume/Thumb -100 0", "show");
            Assert.Contains("Thumb @294,523", Session.After(first, "show"));
            Assert.Contains("Thumb @294,523", Session.After(s.Run("tap Settings", "show"), "show"));
        }
    }

    [Fact]
    public void TheProgressIndicatorShowsUntilTheNextSceneHasInitialised()
    {
        using (var s = new Session())
        {
            // The indicator must still be up seven steps after the release and gone one step
            // later. Any change to how long the next scene takes to start moves this boundary.
            var output = s.Run("press Play", "release", "run 7", "show", "run 1", "show");
            Assert.Contains("Text \"Loading...\"", Session.After(output, "show"));
            Assert.DoesNotContain("Loading...", Session.After(output, "show", 2));
        }
    }

    [Fact]
    public void ATipFadesInHoldsFadesOutAndClosingItSuppressesItForGood()
    {
        using (var s = new Session())
        {
            // After 1 second the tip is on screen; 4 seconds later it has faded to alpha 0.
            var output = s.Run("tap Help", "wait 1", "show", "wait 4", "show");
            Assert.Contains("Text \"Tap the dice to throw it.\" @", Session.After(output, "show"));
            Assert.Contains("Text \"Tap the dice to throw it.\" (alpha 0.00)", Session.After(output, "show", 2));
            // Leaving with escape and tapping Help again reloads the scene, so the closed tip must
            // stay hidden across a new load.
            var closed = s.Run("tap Help", "wait 1", "tap Close", "wait 1", "show", "key escape", "tap Help", "wait 1", "show");
            Assert.DoesNotContain("Tap the dice", Session.After(closed, "show"));
            Assert.DoesNotContain("Tap the dice", Session.After(closed, "show", 2));
            Session.NoErrors(closed);
        }
    }

    [Fact]
    public void BackOnTheMainMenuClosesAnOpenBoxFirstThenLeavesTheApp()
    {
        // AnswerProfileLater = false leaves a box open at the start, which the first escape has to
        // close.
        using (var s = new Session { SystemMusic = true, AnswerProfileLater = false })
        {
            var output = s.Run("key escape", "show", "key escape", "show");
            Assert.DoesNotContain("[app] quit", Session.After(output, "key escape"));
            Assert.DoesNotContain("message box", Session.After(output, "show"));
            Assert.Contains("[app] quit", Session.After(output, "key escape", 2));
            // Commands are echoed as "> command". No echo of the show after the second escape
            // means the run ended at the quit.
            Assert.DoesNotContain("> show", Session.After(output, "key escape", 2));
        }
    }

    [Fact]
    public void TheListViewBuildsItemsScrollsAndSpringsBack()
    {
        using (var g = new InProcess())
        {
            g.Run("tap Leaderboard");
            var list = InProcess.Get<ListView>("List");
            // Twenty items go in. Two steps give the list time to build them.
            list.SetItemsSource(Enumerable.Range(1, 20).ToList());
            g.Run("run 2");
            Assert.Equal(20, list.items.Count);
            var container = list.ItemsContainer.transform;
            float top = container.localPosition.y;
            g.Run("drag List 0 200");
            float dragged = container.localPosition.y;
            Assert.True(dragged > top + 1f, "a drag up scrolls the content up");
            g.Run("drag List 0 -600 2");
            g.Run("wait 3");
            // The comparison is to 1 decimal place, so the content must settle back within about
            // 0.05 of where it started.
            Assert.Equal(top, container.localPosition.y, 1);
        }
    }

    [Fact]
    public void TheLevelInfoPopupSlidesInThroughItsDockAndOutAgain()
    {
        using (var g = new InProcess())
        {
            g.Run("tap Help");
            // GameObject.Find returns only active objects, and the popup is inactive when closed
            // (see the end of this test). It is therefore looked up among all world objects.
            var go = Engine.WorldObjects().First(o => o.name == "LevelInfoPopup");
            var popup = go.GetComponent<LevelInfoPopup>();
            popup.SetText("Ludo", "", "Bring all four tokens home");
            popup.Show();
            g.Run("run 1");
            float start = Camera.main.WorldToScreenPoint(go.transform.position).y;
            g.Run("wait 1");
            float shown = Camera.main.WorldToScreenPoint(go.transform.position).y;
            Assert.True(start < 0, "it starts below the screen");
            // The dock sits at world y -4.5 (-6.5 + 2). Precision 0 compares the screen heights
            // rounded to whole pixels.
            Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(0, -6.5f + 2f, 0)).y, shown, 0);
            Assert.Contains("Bring all four tokens home", g.Run("show"));
            g.Run("tap Close");
            g.Run("wait 1");
            Assert.False(go.activeSelf);
        }
    }

    [Fact]
    public void ATextBoxTakesTypingAndTheKeyboardUpToItsLengthAndClears()
    {
        using (var s = new Session())
        {
            // The "\\b" sequences reach the game as backspaces that empty the box. Then 19 letters
            // a to s are typed, q makes 20, and w must be dropped: the box holds at most 20
            // characters.
            var output = s.Run("tap Settings", "tap Account/Passcode", "type \\b\\b\\b\\b\\b\\b\\b\\babcdefghijklmnopqrs", "tap q", "tap w", "show",
                               "tap Account/Passcode/Clear", "tap w", "tap ok", "show");
            var typed = Session.After(output, "show");
            Assert.Contains("Passcode [abcdefghijklmnopqrsq<color=black>I</color>]", typed);
            Assert.Contains("  ok [ok]", typed);
            var cleared = Session.After(output, "show", 2);
            Assert.Contains("Passcode [w]", cleared);
            // After ok the keyboard is closed, so its ok key is no longer listed.
            Assert.DoesNotContain("ok [ok]", cleared);
        }
    }

    [Fact]
    public void ASwipeMovesTheFocusATapFocusesAndTheDotsFollow()
    {
        using (var s = new Session())
        {
            // A 200-pixel swipe to the left moves the focus one item on. The tap lands on the next
            // item and focuses it.
            var output = s.Run("load PackMenu", "tap MostDownloads", "wait 1", "drag 400,300 -200 0", "wait 1", "show", "tap 440,400", "wait 1", "show");
            var swiped = Session.After(output, "show");
            Assert.Contains("Rank \"# 2\" @240,572", swiped);
            Assert.Contains("Mark \"*\" @240,185", swiped);
            var tapped = Session.After(output, "show", 2);
            Assert.Contains("Rank \"# 3\" @240,572", tapped);
            // The focus dot moves from x 240 to x 271 with the focus.
            Assert.Contains("Mark \"*\" @271,185", tapped);
            // Loading the menu again brings back the last focused item.
            Assert.Contains("Rank \"# 3\" @240,572", s.Run("load PackMenu", "tap MostDownloads", "wait 1", "show"));
        }
    }

    [Fact]
    public void AMessageBoxClosesWithCancelOnBackOrABackgroundTapAndTakesBackFirst()
    {
        using (var s = new Session())
        {
            // Signing in with the new player's own tag registers it and says hi in a box.
            var output = s.Run("tap Settings", "tap SignIn", "wait 1", "key escape", "show", "tap Delete", "wait 1", "tap 240,700", "show");
            var afterBack = Session.After(output, "show");
            // Escape closes only the box; the scene stays Settings.
            Assert.StartsWith("> show\nscene: Settings", afterBack);
            Assert.DoesNotContain("message box", afterBack);
            Assert.Contains("Delete [Delete]", afterBack);
            // A tap on the background at 240,700 cancels the confirm box, so nothing is deleted.
            Assert.DoesNotContain("message box", Session.After(output, "show", 2));
            Assert.DoesNotContain("Player info deleted", output);
            // A box closed while its button's click animates leaves that button working the next time.
            output = s.Run("tap Settings", "tap Delete", "wait 1", "press Yes", "release", "key escape", "tap Delete", "wait 1", "tap Yes", "wait 1", "show");
            Assert.Contains("message box: Success | Player info deleted.", Session.After(output, "show"));
        }
    }
}
