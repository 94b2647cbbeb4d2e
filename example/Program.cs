// The host's part, in place of the engine's player and its GamePlay scene file: builds the scene
// in code, runs frames of 1/60 s from commands read one a line and prints the text screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class GamePlay {
    // Data's shape for each type, row by row in its box: i and o 4x4, the rest 3x3.
    static readonly string[] shapes = { "....####........", ".....##..##.....", "..####...", "#..###...", ".####....", "##..##...", ".#.###..." };
    /// <summary>
    /// The order sets the slots that "click key n" picks, 0 for Turn left up to 6 for Hard drop.
    /// Each name becomes a text's object name, so the screen shows lines such as "Turn left: Z".
    /// </summary>
    static readonly string[] actions = { "Turn left", "Turn right", "Hold", "Left", "Right", "Soft drop", "Hard drop" };
    /// <summary>
    /// Build sets these on every load of the scene, and Run's slide and type commands act on them,
    /// so Run needs a Build first.
    /// </summary>
    static Slider slider;
    static TMP_InputField box;

    static T Make<T>(string name, Transform parent = null) where T : Component =>
        new GameObject(name, parent).AddComponent<T>();

    // Sets a [SerializeField] as the scene file would.
    public static void Wire(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Engine.Frame walks objects in the order they were made, so this order is also the order of
    /// each frame's Start and Update calls. Every field is wired here, before the first frame runs
    /// any Start.
    /// </summary>
    public static void Build() {
        var data = Make<Data>("Data");
        var board = Make<Board>("Board");
        Make<Check>("Check");
        var game = Make<Game_manager>("Game_manager");
        var spawner = Make<Tetrimino_Spawner>("Tetrimino_Spawner");
        var next = Make<Next_Tetrimino>("Next_Tetrimino");
        var hold = Make<Hold>("Hold");
        var settings = Make<Settings>("Settings");
        var gameOver = Make<GameOver>("GameOver");

        // One shared parent for the spawned, next and held pieces; Play.Piece looks for the
        // falling piece under it.
        var clones = new GameObject("Clones").transform;
        spawner.Clone_Folder = clones;
        Wire(next, "Clone_Folder", clones);
        Wire(hold, "Clone_Folder", clones);

        // A prefab and its children are outside the scene, so Frame runs none of their scripts and
        // Screen draws none of their sprites. The copies Instantiate makes are not prefabs.
        var cell = new GameObject("Cell") { isPrefab = true };
        cell.AddComponent<SpriteRenderer>();
        board.cellPrefab = cell;
        for (int type = 0; type < 7; type++) {
            var piece = new GameObject("ioljszt"[type].ToString()) { isPrefab = true };
            piece.AddComponent<Tetrimino>();
            // For t (".#.###...", n 3, mid 1), k 1 gives (0, 32), and k 3, 4 and 5 give (-32, 0),
            // (0, 0) and (32, 0), one 32-unit cell each, with y up. For i, n 4 and mid 1.5 give
            // half-cell offsets such as (-48, 16).
            int n = type < 2 ? 4 : 3;
            float mid = (n - 1) / 2f;
            for (int k = 0; k < n * n; k++) {
                if (shapes[type][k] == '#') {
                    Make<SpriteRenderer>("Block", piece.transform).transform.position = new Vector2((k % n - mid) * 32, (mid - k / n) * 32);
                }
            }
            data.prefabs.Add(piece);
        }

        // Field names must match the scripts' fields exactly: GetField gives null for an unknown
        // name, and SetValue then throws.
        Wire(game, "Tetrimino_Spawner", spawner);
        Wire(game, "gameOver", gameOver);
        Wire(game, "score_Text", Make<TMP_Text>("Score"));
        Wire(game, "lines_Text", Make<TMP_Text>("Lines"));
        Wire(game, "level_Text", Make<TMP_Text>("Level"));
        var overPanel = new GameObject("Game over panel");
        Wire(game, "gameOver_ScoreText", Make<TMP_Text>("Final score", overPanel.transform));
        Wire(game, "gameOver_BestScoreText", Make<TMP_Text>("Best score", overPanel.transform));
        // The two score texts are children of this panel, so they show on the screen only while
        // the panel is active.
        gameOver.gameOverPanel = overPanel;
        Wire(gameOver, "settings", settings);

        var panel = new GameObject("Settings panel");
        settings.settings = panel;
        Wire(settings, "data", data);
        Wire(settings, "game_Manager", game);
        Wire(settings, "gameOver", gameOver);
        Wire(settings, "text", actions.Select(a => Make<TMP_Text>(a, panel.transform)).ToList());
        box = Make<TMP_InputField>("Milliseconds", panel.transform);
        slider = Make<Slider>("Key repeat", panel.transform);
        // The slide command reaches delay_value_change through this listener, and only when the
        // clamped value differs from the current one.
        slider.onValueChanged.AddListener(settings.delay_value_change);
        Wire(settings, "myinput", box);
        Wire(settings, "myslider", slider);
    }

    // Runs one command; returns what to print, or null.
    public static string Run(string line) {
        // Splits at the first space only, so "click key 3" gives the command "click" and the
        // argument "key 3".
        var words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        var settings = Object.FindFirstObjectByType<Settings>();
        var gameOver = Object.FindFirstObjectByType<GameOver>();
        switch (words[0]) {
            case "press":
            case "release":
                if (!Enum.GetNames(typeof(KeyCode)).Contains(arg)) return "unknown key: " + arg;
                var key = Enum.Parse<KeyCode>(arg);
                if (words[0] == "press") Input.Press(key);
                else Input.Release(key);
                break;
            case "wait":
                // wait runs its own frames and returns without the extra frame below, so "wait 0"
                // runs none; a quit ends it early.
                if (!int.TryParse(arg, out int frames) || frames < 0) return "wait takes a number of frames";
                for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame();
                return null;
            case "click":
                if (arg.StartsWith("key ") && int.TryParse(arg.Substring(4), out int slot) && slot >= 0 && slot < 7) {
                    if (!settings.settings.activeInHierarchy) return "the settings panel is not shown";
                    settings.Change_KeyBinding(slot);
                }
                else if (arg is "settings" or "restart" or "exit") {
                    if (!gameOver.gameOverPanel.activeInHierarchy) return "the game-over panel is not shown";
                    if (arg == "settings") gameOver.Setting();
                    else if (arg == "restart") gameOver.RestartGame();
                    else gameOver.ExitGame();
                }
                else return "unknown button: " + arg;
                break;
            case "slide":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "slide takes seconds";
                if (!settings.settings.activeInHierarchy) return "the settings panel is not shown";
                slider.value = seconds;
                break;
            case "type":
                if (!settings.settings.activeInHierarchy) return "the settings panel is not shown";
                // Setting the text alone calls nothing; invoking onEndEdit acts as the player
                // ending the edit.
                box.text = arg;
                box.onEndEdit.Invoke(arg);
                break;
            case "show":
                return Engine.Screen();
            default:
                return "unknown command: " + line;
        }
        // Each other command that gets here is followed by exactly one frame, the only frame in
        // which GetKeyDown sees a press.
        Engine.Frame();
        return null;
    }

    public static void Load() {
        // Registering Build lets SceneManager.LoadScene("GamePlay") from a restart rebuild the
        // scene at the end of a frame. Engine.Load destroys all scene objects before building.
        Engine.scenes["GamePlay"] = Build;
        Engine.Load("GamePlay");
    }

    static void Main(string[] args) {
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Load();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            string output = Run(line);
            if (output != null) Console.WriteLine(output);
        }
    }
}
