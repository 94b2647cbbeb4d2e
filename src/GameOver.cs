/*
 * Shows and hides the game-over panel, reloads the GamePlay scene to restart, and toggles the
 * pause state shared through Settings.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour {
    [SerializeField] public GameObject gameOverPanel; // 遊戲結束 UI
    [SerializeField] private Settings settings;
    void Start() {
        gameOverPanel.SetActive(false);
    }

    // 當收到遊戲結束時的呼叫
    public void ShowGameOver() {
        gameOverPanel.SetActive(true);
    }

    // 重新開始遊戲（例如讀取初始場景）
    public void RestartGame() {
        SceneManager.LoadScene("GamePlay");
    }
    public void Setting() {
        // The panel takes the pause state from before the flip, so pausing hides it and unpausing
        // shows it again. timeScale 0 stops scaled time while paused.
        gameOverPanel.SetActive(settings.isPaused);
        Debug.Log("gameoverpanel"+settings.isPaused);
        settings.isPaused = !settings.isPaused;
        settings.settings.SetActive(settings.isPaused);
        Time.timeScale = settings.isPaused ? 0 : 1;
    }
    public void ExitGame() {
        // 若需要關閉應用程式可呼叫
        Application.Quit();
        Debug.Log("退出遊戲");
    }
}
