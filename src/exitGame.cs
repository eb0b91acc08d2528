/*
 * Handles the exit prompt. Releasing Escape plays a tap sound, hides both archers and every listed
 * canvas, remembers the active one, pauses time and shows an ad. NoFunction restores the
 * remembered canvas and its archer and resumes time. YesFunction resets sessionNo to 1, resumes
 * time and hands exit to the ad controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class exitGame : MonoBehaviour {


    AudioManager AudioManagerComponent;

    [Space(2)]
    public GameObject gameExit_canvas;
    GameObject lastShownCanvas;
    [Space(2)]
    public List<GameObject> otherCanvas;
    public GameObject mainArcher;
    public GameObject upgradeArcher;




    private void Start() {
        AudioManagerComponent = GetComponent<AudioManager>();
    }
    void Update () {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            AudioManagerComponent.ButtonTapSound();
            ExitPanel();
        }
    }


    public void ExitPanel()
    {
        gameExit_canvas.SetActive(true);
        mainArcher.SetActive(false);
        upgradeArcher.SetActive(false);

        for (int i = 0; i < otherCanvas.Count; i++)
        {
            if(otherCanvas[i].activeInHierarchy)
            {
                // If several canvases are active, the one later in the list is the one remembered.
                lastShownCanvas = otherCanvas[i];
            }
            otherCanvas[i].SetActive(false);
        }

        // A timeScale of 0 freezes time-scaled updates while the prompt is open. NoFunction and
        // YesFunction set it back to 1.
        Time.timeScale = 0;
        myAdController._AdController.ShowChangeSceneAD();

    }

    public void NoFunction()
    {
        AudioManagerComponent.ButtonTapSound();
        gameExit_canvas.SetActive(false);
        lastShownCanvas.SetActive(true);

        // Only list index 0 restores mainArcher and index 2 restores upgradeArcher. When the first
        // comparison fails, the list must hold at least three entries.
        if (lastShownCanvas == otherCanvas[0])
        {
            mainArcher.SetActive(true);
        }
        else if (lastShownCanvas == otherCanvas[2])
        {
            upgradeArcher.SetActive(true);
        }

        Time.timeScale = 1;
    }




    public void YesFunction()
    {
        AudioManagerComponent.ButtonTapSound();
        PlayerPrefs.SetInt("sessionNo", 1);
        Time.timeScale = 1;
        myAdController._AdController.exit();

    }
}
