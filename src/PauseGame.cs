using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Pause and resume for the pause button. Once the scene fade sets checkFocusPause, losing the
/// application's focus pauses too.
/// </summary>
public class PauseGame : MonoBehaviour
{
    public static bool Paused;

    [HideInInspector]
    public bool checkFocusPause;
    public GameObject pausePanel;

    void Start()
    {
        Paused = false;
    }

    public void Pause()
    {
        Paused = true;
        Time.timeScale = 0;
        pausePanel.SetActive(true);
    }

    public void Resume()
    {
        Paused = false;
        Time.timeScale = 1;
        pausePanel.SetActive(false);
    }

    // Back to the main menu's level list.
    public void Home()
    {
        Paused = false;
        Time.timeScale = 1;
        Mainmenu.activateLevelSelect = true;
        SceneManager.LoadSceneAsync(0);
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus && checkFocusPause && !Paused)
        {
            Pause();
        }
    }
}
