using UnityEngine;

public class KeyBindingManager : MonoBehaviour {
    [SerializeField] private Settings settings;
    [SerializeField] private Data data;
    private void Update() {
        if (settings.isPaused && settings.flag) {
            // Only listens while paused and a rebinding is pending; the first key pressed that frame
            // goes to the slot chosen by settings.index.
            foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(key))
                {
                    // Escape and the mouse buttons are skipped, as in Settings, so they stay free for
                    // pausing and the menu.
                    if (key == KeyCode.Escape || key == KeyCode.Mouse0 || key == KeyCode.Mouse1) {
                        Debug.Log("Esc、滑鼠左右鍵為系統保留按鍵");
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
