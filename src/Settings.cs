/*
 * Runs the pause menu, key rebinding and the move-delay control. Escape flips isPaused, shows or
 * hides the settings panel and sets Time.timeScale. Change_KeyBinding arms a capture, and the next
 * non-reserved key pressed is stored in data.custom_key[index]. Each frame the seven key labels
 * are redrawn and the slider value is copied into data.move_delay, while the slider and the text
 * field update each other through two listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    [SerializeField]
    public GameObject settings;

    [SerializeField]
    Data data;
    [SerializeField]
    Game_manager game_Manager;
    [SerializeField]
    GameOver gameOver;
    [SerializeField]
    List<TMP_Text> text;
    [SerializeField]
    TMP_InputField myinput;
    [SerializeField]
    Slider myslider;

    public bool isPaused;
    public int index;
    public bool flag;
    /// <summary>
    /// Stops the slider and text-field listeners from re-entering each other when one sets the
    /// other's value.
    /// </summary>
    private bool isUpdating = false;


    void Start()
    {
        settings.SetActive(false);

        myslider.value = 0.1f;
        UpdateInputFromSlider(myslider.value);

        myslider.onValueChanged.AddListener(UpdateInputFromSlider);
        myinput.onEndEdit.AddListener(UpdateSliderFromInput);
    }
    void Update()
    {
        if (flag)
        {
            // While capturing, this scans every KeyCode value each frame; the first non-reserved
            // key pressed is bound and the scan stops.
            foreach (KeyCode kcode in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(kcode))
                {
                    if (kcode == KeyCode.Escape || kcode == KeyCode.Mouse0 || kcode == KeyCode.Mouse1)
                    {
                        Debug.Log("Esc、滑鼠左右鍵為系統保留按鍵");
                    }
                    else
                    {
                        Debug.Log("按下的鍵：" + kcode);

                        data.custom_key[index] = kcode;
                        flag = false;
                        break;
                    }
                }
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (game_Manager.lose)
                {
                    // Reads isPaused before the flip, so pausing hides the game-over panel under
                    // the menu and unpausing shows it again.
                    gameOver.gameOverPanel.SetActive(isPaused);
                    Debug.Log("gameoverpanel" + isPaused);
                }

                isPaused = !isPaused;
                settings.SetActive(isPaused);
                Time.timeScale = isPaused ? 0 : 1;
            }
        }

        for (int i = 0; i < 7; i ++)
        {
            text[i].text = data.custom_key[i].ToString();
        }

        data.move_delay = myslider.value;
    }
    public void Change_KeyBinding(int i)
    {
        index = i;
        flag = true;
    }

    public void delay_value_change(float value)
    {
        data.move_delay = value;
        Debug.Log(data.move_delay);
    }
    private void UpdateInputFromSlider(float value)
    {
        if (isUpdating)
        {
            return;
        }

        isUpdating = true;

        // Slider seconds are shown as milliseconds, so 0.1 becomes "100ms".
        myinput.text = (value * 1000.0f).ToString("000") + "ms";
    
        isUpdating = false;
    }
    private void UpdateSliderFromInput(string input)
    {
        if (isUpdating)
        {
            return;
        }

        isUpdating = true;

        // The text is read as milliseconds and clamped to the slider range, so "250" becomes 0.25.
        // Text that does not parse leaves both controls unchanged. Setting myslider.value fires
        // UpdateInputFromSlider, which returns at once because isUpdating is set.
        if (float.TryParse(input, out float value))
        {
            value /= 1000;
            value = Mathf.Clamp(value, myslider.minValue, myslider.maxValue);
            myslider.value = value;
            myinput.text = (value * 1000.0f).ToString("000") + "ms";
        }

        isUpdating = false;
    }
}
