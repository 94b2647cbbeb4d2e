using UnityEngine;

public class KeyBindingManager : MonoBehaviour {
    [SerializeField] private Settings settings;
    [SerializeField] private Data data;
    private void Update() {
        if (settings.isPaused) {
            // Only listens while paused; the first key pressed that frame goes to the slot chosen
            // by settings.index.
            foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(key))
                {
                    // Escape is skipped so it stays free for pausing.
                    if (key == KeyCode.Escape) {
                        Debug.Log("Esc為系統保留按鍵");
                        continue;
                    }
                    Debug.Log("按下的鍵：" + key.ToString());
                    data.custom_key[settings.index] = key;
                    settings.flag = false;
                    break; // 找到第一個按下的鍵後退出
                }
            }
        }
    }
}
