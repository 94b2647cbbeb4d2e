/*
 * Controls the falling piece from spawn to lock. Start resolves scene objects, picks the type from
 * the first letter of the object name, loads the shape grid and wall-kick table from Data, creates
 * a translucent black ghost copy, and ends the game if the spawn cell is blocked. While the game
 * is not paused, Update advances the repeat-move, gravity and lock timers and handles hold, hard
 * drop and both rotations. It then places the ghost at the lowest valid row. Locking writes the
 * cells into game_Manager.grid and Board, clears lines, spawns the next piece and destroys this
 * object and its ghost.
 */
using System.Collections.Generic;
using UnityEngine;


public class Tetrimino : MonoBehaviour
{
    [SerializeField]
    public List<List<char>> block_grid = new List<List<char>>();

    public Vector2Int pos;

    [SerializeField]
    Data data;
    [SerializeField]
    Game_manager game_Manager;
    [SerializeField]
    Next_Tetrimino next_Tetrimino;
    [SerializeField]
    Board board;
    [SerializeField]
    Hold hold;
    [SerializeField]
    Tetrimino_Spawner tetrimino_Spawner;
    Check check;
    [SerializeField]
    Settings settings;



    [SerializeField]
    private int rotate_times;//知道有幾次旋轉->位置
    [SerializeField]
    private int reset_lock_times;//幾次手動鎖定重製
    [SerializeField]
    public int tetrimino_type;
    private float lock_delay;//鎖定延遲
    private float fall_delay;
    [SerializeField]
    private float lock_time;//鎖定時間
    private float move_time;
    private float fall_time;
    private bool lock_flag;//鎖定計時開關
    /// <summary>
    /// Set by a successful rotation and cleared by any move down or sideways, so T-spin scoring
    /// only counts a piece whose last action was a rotation.
    /// </summary>
    private bool spin_flag;
    private float time;

    public List<List<Vector2Int>> WallKicks;

    private GameObject ghostblock;


    void Start()
    {
        pos = new Vector2Int(3,0);
        data = FindFirstObjectByType<Data>();
        check = FindFirstObjectByType<Check>();
        game_Manager = FindFirstObjectByType<Game_manager>();
        board = FindFirstObjectByType<Board>();
        next_Tetrimino = FindFirstObjectByType<Next_Tetrimino>();
        hold = FindFirstObjectByType<Hold>();
        tetrimino_Spawner = FindFirstObjectByType<Tetrimino_Spawner>();
        settings = FindFirstObjectByType<Settings>();

        lock_delay = 0.5f;
        // Seconds per gravity step: level 1 gives 1.5, and level 3 gives 1.5 / (1 + 0.2 * 4) ≈
        // 0.83.
        fall_delay = (float)(1.5 / (1 + 0.2 * (game_Manager.level - 1) * (game_Manager.level - 1)));//level像素速度
        lock_time = 0.0f;
        move_time = 0.0f;
        fall_time = 0.0f;
        lock_flag = false;
        rotate_times = 0;
        reset_lock_times = 15;
        spin_flag = false;

        Debug.Log("Tetromino object found: " + gameObject.name);

        // A name starting with another letter leaves tetrimino_type at its current value.
        switch (name[0])
        {
            case 'i':
                tetrimino_type = 0;
                break;
            case 'o':
                tetrimino_type = 1;
                break;
            case 'l':
                tetrimino_type = 2;
                break;
            case 'j':
                tetrimino_type = 3;
                break;
            case 's':
                tetrimino_type = 4;
                break;
            case 'z':
                tetrimino_type = 5;
                break;
            case 't':
                tetrimino_type = 6;
                break;
        }

        // The i and o types (0 and 1) start one row higher.
        if (tetrimino_type < 2)
        {
            pos.y -= 1;
        }

        // Division binds tighter than ^. A 4-wide grid gives 4/4 = 1 and 1^1 = 0, so there is no
        // offset; a 3-wide grid gives 0^1 = 1, which shifts the piece by half a 32-unit cell.
        transform.position = new Vector2(-96 + pos.x * 32 - (block_grid.Count / 4 ^ 1) * 16, 288 - pos.y * 32 - 64 + (block_grid.Count / 4 ^ 1) * 16);

        if (tetrimino_type == 0)
        {
            WallKicks = data.WallKicksI;
        }
        else
        {
            WallKicks = data.WallKicksOLJSZT;
        }

        Debug.Log("Tetrimino_type:" + tetrimino_type);

        // Shares the list from Data. The rotations build new lists and never edit this one.
        block_grid = data.blocks_grid[tetrimino_type];


        PrintGrid(block_grid);

        ghostblock = Instantiate(data.prefabs[tetrimino_type], this.transform.position, Quaternion.identity);
        // Disabling its Tetrimino component keeps Unity from running the ghost's Start and Update.
        ghostblock.GetComponent<Tetrimino>().enabled = false;
        ghostblock.name += "(ghost)";
        foreach (var o in ghostblock.GetComponentsInChildren<SpriteRenderer>())
        {
            o.color = new Color32(0, 0, 0, 128);
        }

        if (!check.check_pos(pos, tetrimino_type, block_grid))
        {
            Debug.Log("Loss");

            game_Manager.lose = true;
            game_Manager.showGameoverUI();

            Destroy(ghostblock);
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!settings.isPaused)
        {
            time = Time.deltaTime;
            fall_time += time;
            move_time += time;

            if (lock_flag)
            {
                lock_time += time;
            }

            // data.move_delay comes from the settings slider and sets how often held movement keys
            // repeat.
            if (move_time >= data.move_delay)
            {
                move_time = 0;
                Movement();
            }

            if (fall_time >= fall_delay)
            {
                fall_time = 0;
                Fall();
            }

            // lock_time only grows while lock_flag is set, that is, while the cell below the piece
            // is blocked.
            if (lock_time > lock_delay)
            {
                lock_time = 0;
                LockBlock();
            }

            // hold_flag is cleared by Hold and set again by LockBlock, which allows one hold per
            // piece.
            if (Input.GetKeyDown(data.custom_key[2]) && game_Manager.hold_flag)
            {
                Hold();
            }


            transform.position = new Vector2(pos.x * 32 - 96 - (block_grid.Count / 4 ^ 1) * 16, 256 - pos.y * 32 + (block_grid.Count / 4 ^ 1) * 16);

            // Hard drop: the loop adds 2 for each free row, including the start row, and
            // overshoots by one, so both are undone afterwards. Starting at y=5 with a floor under
            // y=8, rows 5 to 8 pass (+8), the piece lands at 8, and the net gain is 6, or 2 for
            // each of the 3 rows fallen.
            if (Input.GetKeyDown(data.custom_key[6]))
            {
                Vector2Int tmp = pos;
                while(check.check_pos(tmp, tetrimino_type, block_grid))
                {
                    game_Manager.score += 2;
                    tmp.y++;
                }
                tmp.y--;
                game_Manager.score -= 2;//避免下壓起始位置的時候就增加分數
                if(tmp.y != pos.y)
                {
                    spin_flag = false;
                }
                pos = tmp;
                LockBlock();
            }

            if (Input.GetKeyDown(data.custom_key[1]))//轉右
            {
                List<List<char>> tmp_grid = RotateRight(block_grid);
                // Tries the five kick offsets in order and takes the first one that fits. A
                // clockwise turn from state r uses row r*2.
                for (int i = 0; i < 5; i++)
                {
                    if (check.check_pos(pos + WallKicks[rotate_times * 2][i], tetrimino_type, tmp_grid))
                    {
                        pos += WallKicks[rotate_times * 2][i];
                        block_grid = tmp_grid;
                        rotate_times++;

                        spin_flag = true;

                        Debug.Log("順時針旋轉 90°:");

                        PrintGrid(block_grid);

                        // Only a piece that is already counting toward its lock (lock_time
                        // nonzero) spends a reset here, and the timer restarts only while resets
                        // remain.
                        if (lock_time == 0 || reset_lock_times <= 0)
                        {
                            break;
                        }

                        //旋轉重製hold時間
                        reset_lock_times--;
                        lock_time = 0;
                        break;
                    }
                }
            }
            if (Input.GetKeyDown(data.custom_key[0]))//轉左
            {
                // A counter-clockwise turn uses row (target state)*2+1, so from state 0 the target
                // is 3 and the row is 7.
                int tmp_rotate_times = rotate_times - 1;

                if (tmp_rotate_times < 0)
                {
                    tmp_rotate_times += 4;
                }

                List<List<char>> tmp_grid = RotateLeft(block_grid);
                for (int i = 0; i < 5; i++)
                {
                    Debug.Log(WallKicks[tmp_rotate_times * 2 + 1][i] + pos);

                    if (check.check_pos(pos + WallKicks[tmp_rotate_times * 2 + 1][i], tetrimino_type, tmp_grid))
                    {
                        pos += WallKicks[tmp_rotate_times * 2 + 1][i];
                        block_grid = tmp_grid;
                        rotate_times--;

                        spin_flag = true;

                        Debug.Log("逆時針旋轉 90°:");

                        PrintGrid(block_grid);

                        if (lock_time == 0 || reset_lock_times <= 0)
                        {
                            break;
                        }

                        //旋轉重製hold時間
                        reset_lock_times--;
                        lock_time = 0;
                        break;
                    }
                }
            }

            // rotate_times can reach -1 or 4 above. C# % keeps the sign of a negative operand, so
            // the value is wrapped up to a positive number first.
            if (rotate_times < 0)
            {
                rotate_times += 4;
            }
            rotate_times %= 4;
            // Only the sprite is turned here; block_grid was rotated separately and drives
            // collision.
            transform.rotation = Quaternion.Euler(0, 0, -90 * rotate_times);

            // The same search as a hard drop, without scoring, gives the ghost's landing row.
            Vector2Int ghostpos = pos;
            while(check.check_pos(ghostpos, tetrimino_type, block_grid))
            {
                ghostpos.y++;
            }
            ghostpos.y--;
            ghostblock.transform.position = new Vector2(ghostpos.x * 32 - 96 - (block_grid.Count / 4 ^ 1) * 16, 256 - ghostpos.y * 32 + (block_grid.Count / 4 ^ 1) * 16);
            ghostblock.transform.rotation = this.transform.rotation;
        }
    }
    
    /// <summary>
    /// Assumes a square grid. Cell [i][j] moves to [j][n-1-i], so for n=3 the cell [0][1] goes to
    /// [1][2]. '_' marks an empty cell, which LockBlock skips.
    /// </summary>
    List<List<char>> RotateRight(List<List<char>> grid)
    {
        int n = grid.Count;
        List<List<char>> rotateGrid = new List<List<char>>();
        for (int i = 0; i < n; i++)
        {
            rotateGrid.Add(new List<char>());
            for (int j = 0; j < n; j++)
            {
                rotateGrid[i].Add('_');
            }
        }

        // 順時針旋轉 90°
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {
                rotateGrid[j][n - 1 - i] = grid[i][j];
            }
        }
        return rotateGrid;
    }
    /// <summary>
    /// Cell [i][j] moves to [n-1-j][i], so for n=3 the cell [0][1] goes to [1][0].
    /// </summary>
    List<List<char>> RotateLeft(List<List<char>> grid)
    {
        int n = grid.Count;
        List<List<char>> rotateGrid = new List<List<char>>();
        for (int i = 0; i < n; i++)
        {
            rotateGrid.Add(new List<char>());
            for (int j = 0; j < n; j++)
            {
                rotateGrid[i].Add('_');
            }
        }

        // 逆時針旋轉 90°
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {
                rotateGrid[n - 1 - j][i] = grid[i][j];
            }
        }
        return rotateGrid;
    }

    void PrintGrid(List<List<char>> grid)
    {
        string res = "";
        for(int i = 0; i < grid.Count; i++)
        {
            for(int j = 0; j < grid[i].Count; j++)
            {
                res += grid[i][j] + " ";
            }
            res += "|\n";
        }
        res += "--------------------------";

        Debug.Log(res);
    }

    /// <summary>
    /// One gravity step (y grows downward). A descent clears spin_flag and zeroes lock_time, and
    /// spends a reset if the timer was running. A blocked piece locks once the timer has reached
    /// lock_delay. lock_flag is then recomputed from the cell below.
    /// </summary>
    void Fall()
    {
        Vector2Int tmp = pos;
        tmp.y += 1;

        if (check.check_pos(tmp, tetrimino_type, block_grid))
        {
            pos = tmp;
            spin_flag = false;

            if (lock_time != 0 && reset_lock_times > 0)
            {
                reset_lock_times--;
            }
            lock_time = 0;
        }
        else if (lock_time >= lock_delay)
        {
            LockBlock();
        }

        lock_flag = !check.check_pos(new Vector2Int(pos.x, pos.y + 1), tetrimino_type, block_grid);
    }

    /// <summary>
    /// Soft drop is tried first and commits pos on its own, scoring 1. Left and right then change
    /// the same tmp, and holding both cancels out. Unlike Fall, a move only zeroes lock_time while
    /// resets remain.
    /// </summary>
    void Movement()
    {
        Vector2Int tmp = pos;

        if (Input.GetKey(data.custom_key[5]))
        {
            tmp.y += 1;
            if (check.check_pos(tmp, tetrimino_type, block_grid))
            {
                if (pos != tmp)
                {
                    if(tmp.y != pos.y)
                    {
                        game_Manager.score += 1;
                    }

                    spin_flag = false;

                    if (lock_time != 0 && reset_lock_times > 0)
                    {
                        reset_lock_times--;
                        lock_time = 0;
                    }
                    pos = tmp;
                }
            }
            else
            {
                // Undoes the blocked soft-drop step so the sideways test starts from the current
                // row.
                tmp.y -= 1;
            }
        }
        if (Input.GetKey(data.custom_key[4]))
        {
            tmp.x += 1;
        }
        if (Input.GetKey(data.custom_key[3]))
        {
            tmp.x -= 1;
        }
        if (check.check_pos(tmp, tetrimino_type, block_grid))
        {
            if (pos != tmp)
            {
                if (tmp.y != pos.y)//所有修改pos的地方都要避免計算下落
                {
                    game_Manager.score += 1;
                }

                spin_flag = false;

                if (lock_time != 0 && reset_lock_times > 0)
                {
                    reset_lock_times--;
                    lock_time = 0;
                }
            }
            pos = tmp;
        }
        // Sets lock_flag when the row under tmp is blocked.
        tmp.y += 1;
        lock_flag = !check.check_pos(tmp, tetrimino_type, block_grid);
    }
    /// <summary>
    /// Does nothing unless the cell below is blocked, so a piece that slid off a ledge before its
    /// timer expired keeps falling.
    /// </summary>
    void LockBlock()
    {
        game_Manager.hold_flag = true;

        if (!check.check_pos(new Vector2Int(pos.x, pos.y + 1), tetrimino_type, block_grid))
        {
            Debug.Log(name);
            Debug.Log("Before:");
            PrintGrid(game_Manager.grid);

            int t_spin_check = 0;
            if (tetrimino_type == 6 && spin_flag == true)
            {
                
                t_spin_check = check.t_spin_check(pos, rotate_times);
            }

            for (int i = 0; i < block_grid.Count; i++)
            {
                for (int j = 0; j < block_grid[i].Count; j++)
                {
                    if (block_grid[i][j] != '_')
                    {                        
                        // The grid is indexed [row][column]; each filled cell is stored as the
                        // piece's name letter and drawn on the board.
                        game_Manager.grid[pos.y + i][pos.x + j] = name[0];
                        board.SetBlock(i + pos.y, j + pos.x, tetrimino_type);
                    }
                }
            }

            game_Manager.CheckAndClearLines(t_spin_check);
            PrintGrid(game_Manager.grid);
            next_Tetrimino.Spawn();

            Destroy(ghostblock);
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Swaps this piece's type with the held one, where -1 means the hold was empty and the next
    /// queued piece is used instead. The held piece is spawned at (0,0), and its own Start sets its
    /// grid position.
    /// </summary>
    void Hold()
    {
        game_Manager.hold_flag = false;

        int tmp = hold.type;
        hold.type = tetrimino_type;
        tetrimino_type = tmp;

        hold.Swap();
        if (tetrimino_type != -1)
        {
            tetrimino_Spawner.SpawnPrefab(tetrimino_type, new Vector2(0,0));
        }
        else
        {
            next_Tetrimino.Spawn();
        }

        Destroy(ghostblock);
        Destroy(gameObject);
    }
}
