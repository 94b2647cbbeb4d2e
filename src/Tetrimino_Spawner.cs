/*
 * Creates piece instances from the Data prefab list by index, parented under Clone_Folder.
 * SpawnPrefab finds Data itself and loads the list when called before Start has run. An index
 * outside the list only logs a warning.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tetrimino_Spawner : MonoBehaviour
{
    [SerializeField]
    Data data;

    private List<GameObject> prefabs = new List<GameObject>();
    public Transform Clone_Folder;
    void Start()
    {
        data = FindFirstObjectByType<Data>();
        // Shares the same list object as data.prefabs.
        prefabs = data.prefabs;
    }

    public void SpawnPrefab(int index, Vector2 position)
    {
        if(!data)
        {
            data = FindFirstObjectByType<Data>();
        }
        if(prefabs.Count == 0)
        {
            prefabs = data.prefabs;
        }
        if (index >= 0 && index < prefabs.Count)
        {
                Instantiate(prefabs[index], position, Quaternion.identity, Clone_Folder); // 在指定位置生成對象
        }
        else
        {
            Debug.LogWarning("Index 超出範圍！");
        }
    }
}
