using System.Text.RegularExpressions;
using Xunit;

/// <summary>The Ludo jobs: seat setup, turns, computer play, capture, win, save and resume.</summary>
public class BoardTests
{
    // GameSetupScene (useGUI2) on a 480x800 screen: the monster buttons of colours 1 and 3, and OK.
    const string P1Monster = "click 78 487", P3Monster = "click 186 487", Ok = "click 239 684";

    [Fact]
    public void SeatSetupNeedsTwoPlayersAndStartsTheBoardWithTheChosenModes()
    {
        using (var s = new Session())
        {
            var output = s.Run("tap Play", P1Monster, P3Monster, "show", P3Monster, Ok, "show");
            // Colour 1 cycles human -> computer, colour 3 computer -> off: one player is not enough.
            var lonely = Session.After(output, "show");
            Assert.Contains("\"Computer\" @77,611", lonely);
            Assert.Contains("PLEASE SELECT AT LEAST 2 PLAYERS", lonely);
            Assert.Contains("[scene] loaded GameBoardScene", Session.After(output, Ok));
            Assert.Contains("Status \"P1 (cpu)", Session.After(output, "show", 2));
        }
    }

    [Fact]
    public void BackFromTheSeatSetupEndsIt()
    {
        using (var s = new Session())
        {
            var output = s.Run("tap Play", "key escape", "show", "tap Play", Ok, "wait 1", "key escape");
            Assert.DoesNotContain("gui ", Session.After(output, "show"));
            Assert.Single(Regex.Matches(Session.After(output, "key escape", 2), "loaded MainMenu"));
        }
    }

    [Fact]
    public void AHumanThrowsASixBringsATokenOutThrowsAgainAndMoves()
    {
        using (var s = new Session { Seed = 4 })
        {
            var output = s.Run("tap Play", Ok, "tap dice", "show", "tap P1Token1", "wait 2", "show", "tap dice", "tap P1Token1", "wait 1");
            Assert.Contains("P1 threw 6", output);
            var select = Session.After(output, "show");
            Assert.Contains("pick a token to move 6", select);
            Assert.Contains("P1Token1 @419,579\n    Mark \"can move\"", select);
            Assert.Contains("P1 (human): throw the dice (1 left)", Session.After(output, "show", 2));
            Assert.Contains("P1 threw 4", output);
            Assert.Contains("New turn: P3 (cpu)", Session.After(output, "wait 1"));
            Session.NoErrors(output);
        }
    }

    [Fact]
    public void WithoutATokenOutAColourGetsThreeThrows()
    {
        using (var s = new Session { Seed = 35 })
        {
            var output = s.Run("tap Play", Ok, "tap dice", "tap dice", "show", "tap dice");
            Assert.Contains("throw the dice (1 left)", Session.After(output, "show"));
            Assert.Contains("P1 threw 1\n[log] New turn: P3 (cpu)", output);
        }
    }

    [Fact]
    public void TwoComputersPlayToTheEndTheWinnerShowsAndTheSaveGoes()
    {
        using (var s = new Session())
        {
            var commands = new System.Collections.Generic.List<string> { "tap Play", P1Monster, Ok };
            for (int i = 0; i < 40; i++) commands.Add("wait 30");
            commands.AddRange(new[] { "show", "key escape", "tap Play", "show" });
            var output = s.Run(commands.ToArray());
            var winner = Regex.Match(output, @"\[log\] (P[13]) wins!");
            Assert.True(winner.Success, "no winner");
            Assert.Contains("Status \"" + winner.Groups[1].Value + " wins!\"", Session.After(output, "show"));
            Assert.DoesNotContain("Mark \"can move\"", Session.After(output, "show"));
            // The game ends with the win: no colour is to move after it.
            Assert.DoesNotContain("to move\"", Session.After(output, "show"));
            Assert.DoesNotContain("New turn", output.Substring(winner.Index));
            Assert.Contains("Tap on monsters", Session.After(output, "show", 2));
            Session.NoErrors(output);
        }
    }

    [Fact]
    public void LeavingSavesTheGameAndResumePutsTheTokensBack()
    {
        using (var s = new Session { Seed = 4 })
        {
            // Colour 1 brings a token out and moves it; colour 3 (computer) throws no 6; colour 1 is to throw.
            var output = s.Run("tap Play", Ok, "tap dice", "tap P1Token1", "wait 2", "tap dice", "tap P1Token1", "wait 4", "show",
                               "key escape", "tap Play", "show", "click RESUME", "wait 3", "show");
            var before = Session.After(output, "show");
            Assert.Contains("P1 (human): throw the dice", before);
            Assert.Contains("You have a saved game", Session.After(output, "show", 2));
            var after = Session.After(output, "show", 3);
            Assert.Equal(Tokens(before), Tokens(after));
            Assert.Contains("P1 (human): throw the dice", after);
            Assert.Contains("Game resumed: P1 to move", output);
        }
    }

    [Fact]
    public void NewGameDeletesTheSave()
    {
        using (var s = new Session { Seed = 7 })
        {
            var output = s.Run("tap Play", Ok, "tap dice", "key escape", "tap Play", "click NEW GAME", "show", "key escape", "tap Play", "show");
            Assert.Contains("Tap on monsters", Session.After(output, "show"));
            Assert.Contains("Tap on monsters", Session.After(output, "show", 2));
        }
    }

    static string Tokens(string show)
    {
        return string.Join("\n", Regex.Matches(show, @"P\dToken\d @\d+,\d+"));
    }

    [Fact]
    public void TurnMarkersFollowTheColourToMove()
    {
        using (var s = new Session { Seed = 35 })
        {
            var output = s.Run("tap Play", Ok, "show", "tap dice", "tap dice", "tap dice", "show");
            var p1 = Session.After(output, "show");
            Assert.Contains("Text \"P1 to move\"", p1);
            Assert.DoesNotContain("P3 to move", p1);
            Assert.Contains("Text \"turn\" @433,593", p1);
            var p3 = Session.After(output, "show", 2);
            Assert.Contains("Text \"P3 to move\"", p3);
            Assert.Contains("Text \"turn\" @47,207", p3);
        }
    }

    [Fact]
    public void TheOlderSeatMenuStartsOnlyWithASeatActive()
    {
        using (var s = new Session())
        {
            // Seat 1 (lower left, right arrow) and seat 2 (upper left, right arrow): both to off.
            var output = s.Run("load SeatMenu", "click 155 742", "click 155 742", "click 194 308", "click 239 378", "show", "click 194 308", "click 239 378");
            Assert.DoesNotContain("GameBoardScene", Session.After(output, "click 239 378"));
            Assert.Contains("[scene] loaded GameBoardScene", Session.After(output, "click 239 378", 2));
            Assert.Contains("Status \"P2 (human)", s.Run("load SeatMenu", "click 155 742", "click 155 742", "click 194 308", "click 194 308", "click 239 378", "show"));
        }
    }

    [Fact]
    public void TheModelViewerShowsOneModelAndCrossFadesTheAnimations()
    {
        using (var s = new Session())
        {
            var output = s.Run("load ModelViewer", "click Monster3", "click attack", "hold 2", "unhold 2", "show",
                               "press 240,400", "move 300,400", "release", "show");
            Assert.Contains("[animation] Monster3 cross-fade to attack", Session.After(output, "click attack"));
            Assert.Contains("[animation] Monster3 cross-fade to walk", Session.After(output, "hold 2"));
            var shown = Session.After(output, "show");
            Assert.Contains("Name \"Monster3\"", shown);
            Assert.DoesNotContain("Monster1", shown.Replace("gui button \"Monster1", ""));
            Assert.NotEqual(Regex.Match(shown, "Monster3\" @[0-9,]+").Value, Regex.Match(Session.After(output, "show", 2), "Monster3\" @[0-9,]+").Value);
        }
    }
}
