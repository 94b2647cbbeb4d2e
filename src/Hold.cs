/*
 * Shows a display copy of the held piece on the left. Swap replaces the old copy and needs type
 * set to a prefab index first, since type starts at -1.
 */
using UnityEngine;

public class Hold : MonoBehaviour
{
    [SerializeField] private GameObject cell;
    [SerializeField] private Transform Clone_Folder;
    [SerializeField] private Data data;
    public int type;
    void Start()
    {
        data = FindFirstObjectByType<Data>();
        type = -1;
    }

    public void Swap() {
        Destroy(cell);
        int n = 1;
        if (type == 1)n = 0;
        else n = 1;
        Vector3Int pos = new Vector3Int(-240, 224 - n * 16);
        cell = Instantiate(data.prefabs[type],pos, Quaternion.identity, Clone_Folder);
        cell.GetComponent<Tetrimino>().enabled = false;
    }
}
