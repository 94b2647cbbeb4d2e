/*
 * Builds a field of cell sprites when the scene starts and recolours them to show settled pieces.
 * grid is indexed [row][column] with row 0 at the top, matching the char grid in Game_manager, so
 * SetBlock and ClearRow take the same indices as that grid. ClearRow keeps the row count fixed: it
 * drops one row, slides the rows above it down and inserts a fresh transparent row at index 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Board : MonoBehaviour {
    // 網格的寬度和高度
    public int width = 10;
    public int height =20;

    // Cell 的大小
    public float cellSize = 32;
    /// <summary>
    /// Alpha 0 hides empty cells while their objects stay in place, ready to be recoloured later.
    /// </summary>
    private Color32 transparent = new Color32(0, 0, 0, 0);

    // 儲存網格中生成的每個 Cell
    public List<List<GameObject>> grid = new List<List<GameObject>>();
    public GameObject cellPrefab;

    private Color32[] colors;

    void Start() {
        // SetBlock indexes this by piece type, so it needs seven entries, and Start must have run
        // before any SetBlock call.
        colors = new[] {
            new Color32(126, 202, 254, 255),
            new Color32(254, 216, 0, 255),
            new Color32(254, 106, 0, 255),
            new Color32(126, 146, 254, 255),
            new Color32(181, 254, 0, 255),
            new Color32(254, 0, 0, 255),
            new Color32(254, 109, 247, 255)
        };
        GenerateGrid();
    }

    // 動態生成網格
    void GenerateGrid() {
        for (int y = 0; y < height; y++) {
            List<GameObject> rowCells = new List<GameObject>();

            // Cells are centred on the world origin: with cellSize 32, column 0 gets x (0-4)*32-16
            // = -144 and column 9 gets 144, row 0 gets y 304 and row 19 gets -304.
            for (int x = 0; x < width; x++) {
                // 設定 Cell 的位置
                Vector2 position = new Vector2((x - 4) * cellSize-16, (9 - y) * cellSize+16);

                // 生成 Cell
                GameObject newCell = Instantiate(cellPrefab, position, Quaternion.identity, transform);
                var sr = newCell.GetComponent<SpriteRenderer>();
                if (sr != null) {
                    sr.color = transparent;
                }
                rowCells.Add(newCell);
            }
            grid.Add(rowCells);
        }
    }

    public void SetBlock(int y,int x,int type) {
        var sr = grid[y][x].GetComponent<SpriteRenderer>();
        if (sr != null) {
            sr.color = colors[type];
        }
    }

    // 消除某一行並讓上面的方塊下移
    public void ClearRow(int rowIndex) {
        if (rowIndex < 0 || rowIndex >= height) return;

        // 刪除該行的方塊
        foreach (GameObject cell in grid[rowIndex]) {
            Destroy(cell);
        }

        // 從網格移除該行
        grid.RemoveAt(rowIndex);

        // 更新上方所有行的方塊位置
        for (int y = rowIndex - 1; y >= 0; y--) {
            // Removing rowIndex leaves every row above it at its old index, so rows rowIndex-1
            // down to 0 are exactly the ones slid down one cell of 32 units.
            foreach (GameObject cell in grid[y]) {
                cell.transform.position = new Vector2(cell.transform.position.x, cell.transform.position.y - 32);
            }
        }

        // 最後，生成新的一行方塊在最上方（根據需求生成新行）
        AddNewRow();
    }

    // 在最上方生成新的行
    void AddNewRow() {
        List<GameObject> newRow = new List<GameObject>();
        for (int x = 0; x < width; x++) {
            // 設定新的行格子位置
            Vector2 position = new Vector2((x - 4) * cellSize-16, 9 * cellSize+16);

            // 生成 Cell
            GameObject newCell = Instantiate(cellPrefab, position, Quaternion.identity, transform);
            var sr = newCell.GetComponent<SpriteRenderer>();
            if (sr != null) {
                sr.color = transparent;
            }
            newRow.Add(newCell);
        }
        // 把剛創建的行插入到最上方
        grid.Insert(0, newRow);
    }
}
