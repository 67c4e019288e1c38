using Xunit;

/// <summary>Piece1's rules on positions set up on the board the program builds.</summary>
public class BoardRuleTests
{
    static void Place(Piece1 piece, int field)
    {
        piece.JumpToField(field);
        GameBoardScene.f[field] = Piece1.GetTurnFromTag(piece.tag);
    }

    static void Select(PlayerTurn turn, int dice)
    {
        GameBoardScene.turn = turn;
        GameBoardScene.diceNo = dice;
        GameBoardScene.gameMode = Mode.select;
    }

    [Fact]
    public void LandingOnAnotherColourSendsItBackToItsBase()
    {
        using (var g = new InProcess())
        {
            g.Run("load GameBoardScene");
            var p1 = InProcess.Get<Piece1>("P1Token1");
            var p3 = InProcess.Get<Piece1>("P3Token1");
            Place(p3, 5);
            Place(p1, 1);
            g.Run("wait 3");
            Select(PlayerTurn.P1, 4);
            g.Run("tap P1Token1");
            g.Run("wait 3");
            Assert.Equal(5, p1.cField);
            Assert.Equal(PieceMode.InBase, p3.pMode);
            Assert.Equal(0, p3.cField);
            Assert.Equal(1, GameBoardScene.f[5]);
            Assert.Equal(0, GameBoardScene.f[1]);
        }
    }

    [Fact]
    public void AFieldHeldByTheSameColourBlocksTheMoveButNotAShorterOne()
    {
        using (var g = new InProcess())
        {
            g.Run("load GameBoardScene");
            var a = InProcess.Get<Piece1>("P1Token1");
            var b = InProcess.Get<Piece1>("P1Token2");
            Place(b, 5);
            Place(a, 1);
            g.Run("wait 3");
            Select(PlayerTurn.P1, 4);
            Assert.False(a.CanIMove(4, 1));
            // CanIMove judges the throw it is given, not the one on the dice.
            Assert.True(a.CanIMove(2, 1));
            g.Run("tap P1Token1");
            Assert.Equal(1, a.cField);
            Assert.Equal(Mode.select, GameBoardScene.gameMode);
        }
    }

    [Fact]
    public void TheTrackSkipsOtherLanesAndATokenEntersItsOwnLaneOnlyNearHome()
    {
        using (var g = new InProcess())
        {
            g.Run("load GameBoardScene");
            var p1 = InProcess.Get<Piece1>("P1Token1");
            Place(p1, 8);
            g.Run("wait 3");
            Select(PlayerTurn.P1, 4);
            g.Run("tap P1Token1");
            g.Run("wait 3");
            // 9, 10, then over colour 2's lane (11 to 14) to 15 and 16.
            Assert.Equal(16, p1.cField);

            var near = InProcess.Get<Piece1>("P1Token2");
            Place(near, 50);
            g.Run("wait 10");
            Assert.True(near.nearHome);
            Select(PlayerTurn.P1, 5);
            g.Run("tap P1Token2");
            g.Run("wait 3");
            // Into colour 1's own lane, 53 to 56, with no wrap to field 1.
            Assert.Equal(55, near.cField);
            Assert.False(near.CanIMove(3, 1));
        }
    }
}
