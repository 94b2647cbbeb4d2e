/*
 * Plays single pieces through the GamePlay scene and checks falling, moving, turning with kicks,
 * drops, locking, line clears, scoring, hold, ghost and the next queue. Each case starts a scene
 * through Play.Start, mostly with a T at (3, 0), places blocks with Play.Block, then drives keys
 * and frames. Results are read from Game_manager.grid, where '_' is empty, 'x' a placed block and
 * a letter a locked piece, and from the drawn field, where '#' is solid and '+' is the ghost.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayingTests {
    static string Row(int y) => new string(Play.Game.grid[y].ToArray());

    [Fact]
    public void GravityDropsOneRowEachFallInterval() {
        Play.Start();
        // The T falls one row between 70 and 80 frames after Start's first two.
        Play.Run("wait 70");
        Assert.Equal(0, Play.Piece().pos.y);
        Play.Run("wait 10");
        Assert.Equal(1, Play.Piece().pos.y);
    }

    [Fact]
    public void HeldArrowsMoveEachDelayUntilBlockOrWallAndSoftDropScoresARow() {
        Play.Start();
        // This block stops the T's lower row, which covers columns x to x+2, at x 2.
        Play.Block(1, 1);
        Play.Run("press LeftArrow", "wait 29", "release LeftArrow");
        Assert.Equal(2, Play.Piece().pos.x);
        Play.Run("press RightArrow", "wait 11");
        Assert.Equal(4, Play.Piece().pos.x);
        Play.Run("wait 60", "release RightArrow");
        Assert.Equal(7, Play.Piece().pos.x);
        int y = Play.Piece().pos.y;
        Play.Run("press DownArrow", "wait 29", "release DownArrow");
        // Soft drop scores 1 a row, so 5 rows give 5 points.
        Assert.Equal(y + 5, Play.Piece().pos.y);
        Assert.Equal(5, Play.Game.score);
    }

    [Fact]
    public void TurnsKickClearOfWallsWithTheirTableOrAreRefused() {
        Play.Start();
        // After one right turn, the T's empty left box column lets it reach x -1. A second right
        // turn there kicks it to x 0, pointing down.
        Play.Run("press X", "release X", "press LeftArrow", "wait 40", "release LeftArrow");
        Assert.Equal(new Vector2Int(-1, 0), Play.Piece().pos);
        Play.Run("press X", "wait 1");
        Assert.Equal(new Vector2Int(0, 0), Play.Piece().pos);
        Assert.Equal(new[] { "..........", "###.......", ".#........" }, Play.Field().Take(3));

        Play.Start(0);
        Play.Run("press X", "wait 1");
        Assert.Equal(new Vector2Int(1, 0), Play.Piece().pos);
        Assert.All(Play.Field().Take(4), row => Assert.Equal("...#......", row));

        Play.Start();
        // Only the T's own cells stay empty, so every kick of both turns is blocked, and the piece
        // keeps its place and spawn shape.
        for (int y = 0; y < 20; y++)
            for (int x = 0; x < 10; x++)
                if (y > 1 || x < 3 || x > 5 || (y == 0 && x != 4)) Play.Block(y, x);
        Play.Run("press X", "release X", "press Z", "wait 1");
        Assert.Equal(new Vector2Int(3, 0), Play.Piece().pos);
        Assert.Same(Play.Find<Data>().blocks_grid[6], Play.Piece().block_grid);
    }

    [Fact]
    public void HardDropLocksOnTheGhostRowForTwoPointsARow() {
        Play.Start();
        Play.Run("press Space");
        // From row 0 to the ghost's row 18 at 2 a row gives 36.
        Assert.Equal(36, Play.Game.score);
        Assert.Equal("___ttt____", Row(19));
        Assert.Equal("...###....", Play.Field()[19]);
    }

    [Fact]
    public void RestingPieceLocksAfterTheDelayAMoveRestartsAndTheNextComesIn() {
        var bag = Play.Start();
        for (int x = 3; x < 6; x++) Play.Block(5, x);
        Play.Run("press DownArrow", "wait 17", "release DownArrow", "wait 20");
        Assert.Equal(3, Play.Piece().pos.y);
        // The move restarts the lock delay: 20 frames later row 4 is still empty in the grid, and
        // 20 more lock the T one column left.
        Play.Run("press LeftArrow", "wait 5", "release LeftArrow", "wait 20");
        Assert.Equal("__________", Row(4));
        Play.Run("wait 20");
        Assert.Equal("__ttt_____", Row(4));
        Assert.Equal("..###.....", Play.Field()[4]);
        Assert.Equal("ioljszt"[bag[1]], Play.Piece().name[0]);
    }

    [Fact]
    public void LockDelayRestartsFifteenTimesAtMost() {
        Play.Start();
        Play.Piece().pos = new Vector2Int(3, 18);
        // Each move would restart the delay, but the T still locks on row 19.
        for (int i = 0; i < 30; i++) Play.Run(i % 2 == 0 ? "press LeftArrow" : "press RightArrow", "wait 5", "release LeftArrow", "release RightArrow");
        Assert.Contains('t', Row(19));
    }

    [Fact]
    public void FullRowsGoInBothGridsForScoreLinesAndLevel() {
        Play.Start(0);
        // The i fills columns 3 to 6 and completes row 19; the block at row 18 then moves down to
        // row 19.
        for (int x = 0; x < 10; x++) if (x < 3 || x > 6) Play.Block(19, x);
        Play.Block(18, 0);
        Play.Game.lines = 9;
        Play.Run("press Space");
        Assert.Equal("x_________", Row(19));
        Assert.Equal(new[] { "..........", "#........." }, Play.Field().Skip(18));
        // 19 rows of hard drop at 2 each, plus 100 for one line.
        Assert.Equal(19 * 2 + 100, Play.Game.score);
        Play.Run("wait 1");
        var screen = Play.Screen();
        Assert.Contains("Score: 0000138", screen);
        Assert.Contains("Lines: 0000010", screen);
        Assert.Contains("Level: 0000001", screen);
    }

    [Fact]
    public void TurnedTIntoThreeFilledCornersScoresATSpin() {
        Play.Start();
        for (int y = 18; y < 20; y++)
            for (int x = 0; x < 10; x++)
                if (x != 4 && (y == 19 || x < 3 || x > 5)) Play.Block(y, x);
        Play.Piece().pos = new Vector2Int(3, 17);
        Play.Block(17, 3);
        // Two right turns put the T into the slot with three of its corners filled, and the T-spin
        // clears two lines for 1200.
        Play.Run("press X", "release X", "press X", "press Space");
        Assert.Equal(1200, Play.Game.score);
        Assert.Equal(2, Play.Game.lines);
        Assert.Equal("___x______", Row(19));
        Assert.Equal("...#......", Play.Field()[19]);

        // Only one of the two corners the T faces is filled: a mini T-spin, 100 with no line.
        Play.Start();
        Play.Block(19, 1);
        Play.Piece().pos = new Vector2Int(0, 17);
        Play.Run("press X", "press Space");
        Assert.Equal(100, Play.Game.score);
    }

    [Fact]
    public void HoldSwapsOncePerLockAndDrawsTheHeldPieceAtTheLeft() {
        var bag = Play.Start();
        Play.Run("press C", "wait 1");
        // The first hold swaps in bag[1] and draws the T at the left.
        Assert.Equal("ioljszt"[bag[1]], Play.Piece().name[0]);
        var screen = Play.Screen();
        Assert.StartsWith(" #  ", screen[2]);
        Assert.StartsWith("### ", screen[3]);
        // A second hold before a lock does nothing; after a lock, hold gives back the T.
        Play.Run("press C", "wait 1");
        Assert.Equal("ioljszt"[bag[1]], Play.Piece().name[0]);
        Play.Run("press Space", "wait 1", "press C", "wait 1");
        Assert.Equal('t', Play.Piece().name[0]);
    }

    [Fact]
    public void GhostFollowsMovesAndTurnsOnItsLandingRow() {
        Play.Start();
        Play.Run("press RightArrow", "wait 5", "release RightArrow");
        Assert.Equal(new[] { ".....+....", "....+++..." }, Play.Field().Skip(18));
        Play.Run("press X", "wait 1");
        Assert.Equal(new[] { ".....+....", ".....++...", ".....+...." }, Play.Field().Skip(17));
    }

    [Fact]
    public void NextQueueMovesUpAfterEachPieceFromBagsOfSeven() {
        Play.Start();
        var before = Play.Screen().Take(20).Select(l => l.Substring(10)).ToArray();
        Play.Run("press Space", "wait 1");
        var after = Play.Screen().Take(20).Select(l => l.Substring(10)).ToArray();
        // The queue's drawing moves up three rows a piece, and a new piece shows near its bottom.
        Assert.Equal(before.Skip(5).Take(12), after.Skip(2).Take(12));
        Assert.Contains('#', after[14] + after[15]);

        Play.Start();
        var pieces = "";
        for (int i = 0; i < 14; i++) {
            pieces += Play.Piece().name[0];
            // Clearing the grid each round keeps the pieces from piling up to a loss.
            foreach (var row in Play.Game.grid) for (int x = 0; x < 10; x++) row[x] = '_';
            Play.Run("press Space", "wait 1");
        }
        // Each bag of seven deals all seven types once.
        Assert.Equal(7, pieces.Take(7).Distinct().Count());
        Assert.Equal(7, pieces.Skip(7).Distinct().Count());
    }
}
