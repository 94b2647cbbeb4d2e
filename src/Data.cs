/*
 * Holds the shared tables that other components look up with FindFirstObjectByType: piece prefabs,
 * piece shapes, two offset tables, the score table, field size and key bindings. Piece types are
 * numbered 0 to 6, and blocks_grid, the prefab list and Board's colours are all indexed by that
 * number. Start builds blocks_grid and the key list, so any code that reads them must run after
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data : MonoBehaviour {
    /// <summary>
    /// Indexed by piece type, as Next_Tetrimino and Hold instantiate prefabs[type].
    /// </summary>
    [SerializeField] public List<GameObject> prefabs = new List<GameObject>();
    /// <summary>
    /// Shape of each piece type as rows of chars, with '_' meaning empty. Types 0 and 1 use 4x4
    /// boxes and types 2 to 6 use 3x3 boxes; the cells of each piece are marked with its letter.
    /// </summary>
    public List<List<List<char>>> blocks_grid = new List<List<List<char>>>();
    /// <summary>
    /// Eight lists of five (x, y) offsets, each starting with (0,0). The trailing comments label
    /// the rotation each list belongs to.
    /// </summary>
    public List<List<Vector2Int>> WallKicksI = new List<List<Vector2Int>> {
        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int(-2, 0), new Vector2Int( 1, 0), new Vector2Int(-2, 1), new Vector2Int( 1, -2)
        },// 0

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int( 2, 0), new Vector2Int(-1, 0), new Vector2Int( 2, -1), new Vector2Int(-1, 2)
        },// 90 (01)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int(-1, 0), new Vector2Int( 2, 0), new Vector2Int(-1, -2), new Vector2Int( 2, 1)
        },// 180

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int( 1, 0), new Vector2Int(-2, 0), new Vector2Int( 1, 2), new Vector2Int(-2, -1)
        },// 270 (03)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int( 2, 0), new Vector2Int(-1, 0), new Vector2Int( 2, -1), new Vector2Int(-1, 2)
        },// 90 (12)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int(-2, 0), new Vector2Int( 1, 0), new Vector2Int(-2, 1), new Vector2Int( 1, -2)
        },// 0 (10)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int( 1, 0), new Vector2Int(-2, 0), new Vector2Int( 1, 2), new Vector2Int(-2, -1)
        },// 270 (32)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int(-1, 0), new Vector2Int( 2, 0), new Vector2Int(-1, -2), new Vector2Int( 2, 1)
        } // 180
    };

    /// <summary>
    /// Same layout as WallKicksI, eight lists of five offsets each starting with (0,0), but with
    /// different values.
    /// </summary>
    public List<List<Vector2Int>> WallKicksOLJSZT = new List<List<Vector2Int>> {
        
        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int(-1, 0), new Vector2Int(-1, -1), new Vector2Int( 0, 2), new Vector2Int(-1, 2)
        },// 0

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int( 1, 0), new Vector2Int( 1, 1), new Vector2Int( 0, -2), new Vector2Int( 1, -2)
        },// 90 (01)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int( 1, 0), new Vector2Int( 1, 1), new Vector2Int( 0, -2), new Vector2Int( 1, -2)
        },// 180

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int(-1, 0), new Vector2Int(-1, -1), new Vector2Int( 0, 2), new Vector2Int(-1, 2)
        },// 270 (03)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int( 1, 0), new Vector2Int( 1, -1), new Vector2Int( 0, 2), new Vector2Int( 1, 2)
        },// 90 (12)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int(-1, 0), new Vector2Int(-1, 1), new Vector2Int( 0,-2), new Vector2Int(-1,-2)
        },// 0 (10)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int(-1, 0), new Vector2Int(-1, 1), new Vector2Int( 0, -2), new Vector2Int(-1, -2)
        },// 270 (32)

        new List<Vector2Int> {
            new Vector2Int( 0, 0), new Vector2Int( 1, 0), new Vector2Int( 1, -1), new Vector2Int( 0, 2), new Vector2Int( 1, 2)
        }// 180
    };
    /// <summary>
    /// Game_manager.CheckAndClearLines reads index lines + 5 * tspin. Entries 0 to 4 cover tspin 0
    /// with 0 to 4 lines, 5 to 9 cover tspin 1, and tspin 2 starts at 10. For example, two lines
    /// with tspin 1 reads index 7, which is 1200.
    /// </summary>
    public int[] scoreTable = { 0, 100, 300, 500, 800, 400, 800, 1200, 1600 , 2600 ,100,200,400,800,1600,3500};
    /// <summary>
    /// Field size in cells, read by Game_manager and Check. Board keeps its own width and height
    /// fields.
    /// </summary>
    public int w = 10, h = 20;

    // 移動延遲
    public float move_delay;
    /// <summary>
    /// Seven key codes, filled in Start. KeyBindingManager overwrites the entry at settings.index.
    /// </summary>
    public List<KeyCode> custom_key;

    void Start() {
        // Assigned here, so it replaces any value set in the inspector.
        move_delay = 0.1f;
        custom_key = new List<KeyCode>{
            KeyCode.Z,
            KeyCode.X,
            KeyCode.C,
            KeyCode.LeftArrow,
            KeyCode.RightArrow,
            KeyCode.DownArrow,
            KeyCode.Space,
        };

        // Empty boxes are laid out first: two 4x4 boxes for types 0 and 1, then five 3x3 boxes for
        // types 2 to 6.
        for (int i = 0; i < 2; i++) {
            blocks_grid.Add(new List<List<char>>());
            for (int j = 0; j < 4; j++) {
                blocks_grid[i].Add(new List<char>());
                for (int k = 0; k < 4; k++) {
                    blocks_grid[i][j].Add('_');
                }
            }
        }
        for (int i = 2; i < 7; i++) {
            blocks_grid.Add(new List<List<char>>());
            for (int j = 0; j < 3; j++) {
                blocks_grid[i].Add(new List<char>());
                for (int k = 0; k < 3; k++) {
                    blocks_grid[i][j].Add('_');
                }
            }
        }

        // Type 0 fills all of row 1 of its box, and type 1 fills the middle 2x2 of its 4x4 box.
        for (int i = 0; i < 4; i++) {
            blocks_grid[0][1][i] = 'i';
        }
        for (int i = 1; i < 3; i++) {
            for (int j = 1; j < 3; j++) {
                blocks_grid[1][i][j] = 'o';
            }
        }
        // Each 3x3 shape uses rows 0 and 1 only, leaving row 2 empty.
        blocks_grid[2][0][2] = 'l';
        blocks_grid[2][1][0] = 'l';
        blocks_grid[2][1][1] = 'l';
        blocks_grid[2][1][2] = 'l';
        blocks_grid[3][0][0] = 'j';
        blocks_grid[3][1][0] = 'j';
        blocks_grid[3][1][1] = 'j';
        blocks_grid[3][1][2] = 'j';
        blocks_grid[4][0][1] = 's';
        blocks_grid[4][0][2] = 's';
        blocks_grid[4][1][0] = 's';
        blocks_grid[4][1][1] = 's';
        blocks_grid[5][0][0] = 'z';
        blocks_grid[5][0][1] = 'z';
        blocks_grid[5][1][1] = 'z';
        blocks_grid[5][1][2] = 'z';
        blocks_grid[6][0][1] = 't';
        blocks_grid[6][1][0] = 't';
        blocks_grid[6][1][1] = 't';
        blocks_grid[6][1][2] = 't';
    }
}
