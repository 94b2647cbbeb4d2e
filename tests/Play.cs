using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's state is shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's GamePlay scene as a player would: commands, frames and the text screen.
static class Play {
    // Loads the scene with the first piece of the given type (0..6 as in Data), runs its first
    // frames and returns the first bag: that piece, then the five next.
    public static List<int> Start(int type = 6) {
        Console.SetError(TextWriter.Null);
        Time.timeScale = 1;
        Engine.quit = false;
        foreach (KeyCode key in Enum.GetValues(typeof(KeyCode))) Input.Release(key);
        var bag = Seed(type);
        GamePlay.Load();
        Run("wait 2");
        return bag;
    }

    // Seeds Random so that the next game's first bag starts with the given type, and returns that bag.
    public static List<int> Seed(int type) {
        int seed = 0;
        List<int> bag;
        for (UnityEngine.Random.InitState(seed); (bag = new Game_manager().random_bag())[0] != type; UnityEngine.Random.InitState(++seed)) { }
        UnityEngine.Random.InitState(seed);
        return bag;
    }

    public static void Run(params string[] lines) {
        foreach (var line in lines) Assert.Null(GamePlay.Run(line));
    }

    public static Game_manager Game => Find<Game_manager>();

    public static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();

    // The falling piece: the one Tetrimino of the clones that runs.
    public static Tetrimino Piece() =>
        Find<Tetrimino_Spawner>().Clone_Folder.gameObject.GetComponentsInChildren<Tetrimino>().SingleOrDefault(t => t.enabled);

    public static string[] Screen() => GamePlay.Run("show").Split('\n');

    // The field's 20 rows as drawn; the bottom row holds the field alone.
    public static string[] Field() {
        var lines = Screen();
        int left = lines[19].Length - 10;
        return lines.Take(20).Select(l => l.Substring(left, 10)).ToArray();
    }

    // Fills a field cell in Game_manager.grid and on the board, as a locked block would.
    public static void Block(int y, int x) {
        Game.grid[y][x] = 'x';
        Find<Board>().SetBlock(y, x, 0);
    }
}
