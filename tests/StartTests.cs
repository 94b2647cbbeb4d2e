/*
 * Two xUnit checks on a freshly started game: the opening screen's rows and counters, and a
 * spawner wired with data producing a piece.
 */
using System.Linq;
using Xunit;

public class StartTests {
    [Fact]
    public void FirstFramesShowPieceGhostQueueAndCounters() {
        Play.Start();
        var screen = Play.Screen();
        var field = Play.Field();
        Assert.Equal("....#.....", field[0]);
        Assert.Equal("...###....", field[1]);
        // The same shape recurs in '+' in the two lowest rows.
        Assert.Equal("....+.....", field[18]);
        Assert.Equal("...+++....", field[19]);
        // Counts '#' right of the ten-column field in twenty screen lines.
        Assert.Equal(20, screen.Take(20).Sum(l => l.Substring(10).Count(c => c == '#')));
        Assert.Contains("Score: 0000000", screen);
        Assert.Contains("Lines: 0000000", screen);
        Assert.Contains("Level: 0000000", screen);
    }

    [Fact]
    public void SpawnerWithDataSetInTheSceneSpawnsBeforeItsOwnStart() {
        Play.Start();
        GamePlay.Load();
        GamePlay.Wire(Play.Find<Tetrimino_Spawner>(), "data", Play.Find<Data>());
        Play.Run("wait 2");
        Assert.NotNull(Play.Piece());
    }
}
