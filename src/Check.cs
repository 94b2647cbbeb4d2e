/*
 * Tests the char grid held by Game_manager. check_pos asks whether a piece shape fits at an
 * offset, and t_spin_check counts the blocked corners of a 3x3 box. Both methods read the
 * Game_manager and Data found in Start, so Start must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class Check : MonoBehaviour {
    private Data data;
    private Game_manager game_Manager;
    private List<Vector2Int> corners = new List<Vector2Int> {
        new Vector2Int(0, 0),
        new Vector2Int(2, 0),
        new Vector2Int(2, 2),
        new Vector2Int(0, 2)
    };
    // Start is called before the first frame update
    void Start() {
        game_Manager = FindFirstObjectByType<Game_manager>();
        data = FindFirstObjectByType<Data>();
    }

    /// <summary>
    /// pos is the field cell under the shape's top-left entry. Only non-'_' entries are tested, so
    /// empty rows or columns of the shape may hang outside the field.
    /// </summary>
    public bool check_pos(Vector2Int pos, int type, List<List<char>> block_grid) {
        for (int y = 0; y < block_grid.Count; y++) {
            for (int x = 0; x < block_grid[y].Count; x++) {
                if (block_grid[y][x] != '_')
                {
                    if (!in_grid(y + pos.y, x + pos.x)) { return false; }
                    if (game_Manager.grid[y + pos.y][x + pos.x] != '_') { return false; }
                }
            }
        }
        return true;
    }

    bool in_grid(int y, int x) {
        return (x >= 0 && x < data.w && y >= 0 && y < data.h);
    }
    void PrintGrid(List<List<char>> grid) {
        int n = grid.Count;
        Debug.Log("N:" + n.ToString());
        string log_str = "Current block grid:\n";
        for (int i = 0; i < n; i++) {
            for (int j = 0; j < n; j++) {
                log_str += grid[i][j].ToString() + " ";
            }
            log_str += "\n";
        }
        Debug.Log(log_str);
    }

    public int t_spin_check(Vector2Int pos, int face) {
        int corner = 0, corner2 = 0;

        // i and j take the values 0 and 2, visiting the four corners of the 3x3 box at pos. A
        // corner outside the field counts as filled.
        for (int i = 0; i < 4; i += 2) {
            for (int j = 0; j < 4; j += 2) {
                if (in_grid(i + pos.y, j + pos.x)) {
                    if (game_Manager.grid[pos.y + i][pos.x + j] != '_') {
                        corner++;
                    }
                }
                else {
                    corner++;
                }
            }
        }
        // corner2 counts filled cells at corners[face] and the next list entry, wrapping with % 4.
        // Here a corner outside the field is not counted.
        for (int i = 0; i < 2; i++) {
            if (in_grid(pos.y + corners[(face + i) % 4].y, pos.x + corners[((face + i) % 4)].x)) {
                if (game_Manager.grid[pos.y + corners[(face + i) % 4].y][pos.x + corners[(face + i) % 4].x] != '_') {
                    corner2++;
                }
            }
        }
        Debug.Log("corner:" + corner.ToString());
        Debug.Log("corner2:" + corner2.ToString());
        // Returns 0 with fewer than three corners blocked, 1 when both face corners are filled,
        // and 2 otherwise. For example, three blocked corners with only one face corner filled
        // gives 2.
        if (corner >= 3) {
            return 1 + ((corner2 > 1) ? 0 : 1);
        }
        else {
            return 0;
        }
    }
}
