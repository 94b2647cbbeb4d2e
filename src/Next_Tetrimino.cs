/*
 * Keeps a five-piece preview queue drawn from Game_manager's bag and shows a display copy of each
 * piece stacked on the right. Grab appends one piece. Spawn hands the front piece to
 * Tetrimino_Spawner and destroys its copy. Update tops the queue back up to five.
 */
using System.Collections.Generic;
using UnityEngine;

public class Next_Tetrimino : MonoBehaviour
{
    [SerializeField] List<int> next = new List<int>();
    List<GameObject> prefabs = new List<GameObject>();
    List<GameObject> next_prefab = new List<GameObject>();
    private Game_manager game_manager;
    private Tetrimino_Spawner tetrimino_Spawner;
    private Data data;
    [SerializeField] private Transform Clone_Folder;
    void Start()
    {
        data = FindFirstObjectByType<Data>();
        game_manager = FindFirstObjectByType<Game_manager>();
        tetrimino_Spawner = FindFirstObjectByType<Tetrimino_Spawner>();
        prefabs = data.prefabs;
        while (next.Count < 5) {
            Grab();
        }
    }

    // Update is called once per frame
    void Update()
    {
        while (next.Count < 5) {
            Grab();
        }
    }
    void Grab(){
        for (int i = 0; i < next_prefab.Count; i++) {
            GameObject go = next_prefab[i];
            // Each new entry shifts the older copies up by 96, so a copy placed at y -160 reaches
            // 224 after four more grabs.
            go.transform.position = new Vector2(go.transform.position.x, go.transform.position.y + 96);
        }
        if (game_manager.bag.Count == 0) {
            game_manager.bag = game_manager.random_bag();
        }
        next.Add(game_manager.bag[0]);
        game_manager.bag.RemoveAt(0);
        Vector3Int pos = new Vector3Int(240, -160);
        int n = 1;
        // Types 0 and 1 use 4x4 boxes and sit 16 units higher than the 3x3 types.
        if (next[next.Count - 1] < 2) n = 0;
        else n = 1;

        pos.y = pos.y - (n * 16);
        GameObject temp = Instantiate(prefabs[next[next.Count - 1]], pos, Quaternion.identity, Clone_Folder);
        temp.GetComponent<Tetrimino>().enabled = false;
        next_prefab.Add(temp);
    }

    public void Spawn() {
        tetrimino_Spawner.SpawnPrefab(next[0], new Vector2(0,0));
        next.RemoveAt(0);
        Destroy(next_prefab[0]);
        next_prefab.RemoveAt(0);
    }
}
