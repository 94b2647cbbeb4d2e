/*
 * Plays each game to a loss and checks the game-over panel and what its buttons do. Lose blocks
 * row 2 in columns 0 to 8, sets the score and hard-drops the piece, and two frames later the game
 * is lost. Each test loads the scene anew through Play.Start, while the best score stays in
 * PlayerPrefs across loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverTests {
    // Locks the piece at the top with the given score, so that the next can't come in.
    static void Lose(int score) {
        for (int x = 0; x < 9; x++) Play.Block(2, x);
        Play.Game.score = score;
        Play.Run("press Space", "wait 2");
    }

    [Fact]
    public void NewPieceWithNoRoomEndsTheGameWithFinalAndBestScore() {
        // Below the final 500, so the best score is replaced.
        PlayerPrefs.SetInt("BestScore", 300);
        Play.Start();
        Lose(500);
        Assert.True(Play.Game.lose);
        Assert.Null(Play.Piece());
        Assert.DoesNotContain('+', string.Concat(Play.Field()));
        Assert.Equal(new[] { "Final score: Score :", " 0000500", "Best score: Best Score :", " 0000500" }, Play.Screen()[^4..]);
    }

    [Fact]
    public void RestartPlaysAnewAndKeepsTheHigherBestScore() {
        PlayerPrefs.SetInt("BestScore", 0);
        Play.Start();
        Lose(500);
        // Seeded before the click, so the new scene's first piece is again a T.
        Play.Seed(6);
        Play.Run("click restart", "wait 2");
        Assert.Equal(new[] { "Score: 0000000", "Lines: 0000000", "Level: 0000000" }, Play.Screen()[^3..]);
        Assert.Equal(new[] { "....#.....", "...###...." }, Play.Field()[..2]);
        // The sorted field holds the T's 4 cells, its ghost's 4 and 192 empty cells, so nothing is
        // kept from the lost game.
        Assert.Equal("####++++" + new string('.', 192), string.Concat(string.Concat(Play.Field()).OrderBy(c => c)));
        Lose(200);
        Assert.Equal(new[] { " 0000200", "Best score: Best Score :", " 0000500" }, Play.Screen()[^3..]);
    }

    [Fact]
    public void SettingsFromThePanelSwapPanelsWithTimeStopped() {
        Play.Start();
        Lose(0);
        Play.Run("click settings");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Key repeat: 0.1", Play.Screen()[^1]);
        Assert.DoesNotContain("Best score: Best Score :", Play.Screen());
        Play.Run("press Escape", "release Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("Best score: Best Score :", Play.Screen());
        Assert.DoesNotContain("Key repeat: 0.1", Play.Screen());
    }

    [Fact]
    public void ExitEndsTheRun() {
        Play.Start();
        Lose(0);
        Play.Run("click exit");
        Assert.True(Engine.quit);
    }
}
