/*
 * Owns the char grid of settled cells, the seven-piece bag, and the level, lines and score
 * counters. Start spawns the first piece from a fresh bag. CheckAndClearLines removes full rows
 * from the char grid and from Board together and scores them through Data.scoreTable.
 * showGameoverUI saves the best score and opens the GameOver panel. Next_Tetrimino also draws from
 * and refills the same bag.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using TMPro;

public class Game_manager : MonoBehaviour
{
    [SerializeField] private Data data;
    [SerializeField] public int level, lines, score;
    public bool lose;
    [SerializeField] private Board board;
    [SerializeField] private Tetrimino_Spawner Tetrimino_Spawner;
    [SerializeField] private GameOver gameOver;
    public int width, height;
    public bool hold_flag = true;
    /// <summary>
    /// Indexed [row][column] with row 0 at the top, like Board.grid, and '_' marks an empty cell.
    /// </summary>
    public List<List<char>> grid;
    [SerializeField] private TMP_Text score_Text;
    [SerializeField] private TMP_Text lines_Text;
    [SerializeField] private TMP_Text level_Text;
    [SerializeField] private TMP_Text gameOver_ScoreText;
    [SerializeField] private TMP_Text gameOver_BestScoreText;
    [SerializeField] public List<int> bag = new List<int>();

    // Start is called before the first frame update
    void Start() {
        level = lines = score = 0;
        bag.Clear();
        bag = random_bag();
        board = FindFirstObjectByType<Board>();
        data = FindFirstObjectByType<Data>();
        width = data.w;
        height = data.h;
        Tetrimino_Spawner.SpawnPrefab(bag[0],new Vector2(0,0));
        grid = new List<List<char>>();
        for (int i = 0; i < height; i++) {
            grid.Add(new List<char>());
            for (int j = 0; j < width; j++) {
                grid[i].Add('_');
            }
        }
        // The first piece was spawned from bag[0] above, so that entry is removed here.
        bag.RemoveAt(0);
    }
    void Update() {
        if (bag.Count == 0) {
            bag = random_bag();
        }
        // 格式化輸出，確保數字始終是 7 位數（不足 7 位時補 0）
        score_Text.text = score.ToString().PadLeft(7, '0');
        level_Text.text = level.ToString().PadLeft(7, '0');
        lines_Text.text = lines.ToString().PadLeft(7, '0');
    }

    public void CheckAndClearLines(int tspin) {
        int n = 0;
        // Scans rows from bottom to top. After a full row is removed and an empty one inserted at
        // 0, y++ cancels the loop's y-- so that the row which slid into y is checked too. For
        // example, if rows 18 and 19 are full, row 19 is removed, the old row 18 becomes row 19,
        // and it is removed on the recheck.
        for (int y = height - 1; y >= 0; y--) {
            if (IsRowFull(y)) {
                n++;
                grid.RemoveAt(y);
                List<char> row = new List<char>();
                for (int x = 0; x < width; x++) {
                    row.Add('_');
                }
                grid.Insert(0, row);
                board.ClearRow(y);
                y++;
            }
        }
        lines+=n;
        // The level rises every ten lines; for example, 25 lines gives level 2.
        level = lines / 10;
        score += data.scoreTable[n + 5 * tspin];
        Debug.Log("score:"+data.scoreTable[n + 5 * tspin]);
        Debug.Log("tmp:" + n.ToString());

    }

    bool IsRowFull(int row) {
        for (int col = 0; col < width; col++) {
            if (grid[row][col] == '_') {
                return false;
            }
        }
        return true;
    }

    public List<int> random_bag() {

        // Sorting 0 to 6 by random keys gives a shuffle that holds each piece type exactly once.
        return Enumerable.Range(0, 7)
                           .OrderBy(x => Random.value)
                           .ToList();
    }
    public void showGameoverUI() {
        // The best score is kept in PlayerPrefs whenever it is beaten.
        int best = PlayerPrefs.GetInt("BestScore", 0);
        if (score > best) {
            best = score;
            PlayerPrefs.SetInt("BestScore", best);
        }
        
        gameOver_ScoreText.text = "Score :\n " + score.ToString().PadLeft(7,'0');
        gameOver_BestScoreText.text = "Best Score :\n " + best.ToString().PadLeft(7,'0');
        gameOver.ShowGameOver();
    }
}
