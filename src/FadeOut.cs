/*
 * Fades an image out. StartFadeOut makes it fully opaque and waits timeToFade real seconds,
 * unaffected by timeScale. Update then eases the alpha toward zero, and if sceneFade is set, it
 * turns on PauseGame's checkFocusPause once the alpha reaches 0.1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeOut : MonoBehaviour {

    public Image image;

    public float timeToFade = 3;


    bool fade;

    Coroutine routine;

    public bool FadeInStart = false;

    public bool sceneFade = false;

    // Use this for initialization
    void Start () {

        if (FadeInStart)
            StartFadeOut();
		
	}
	
	// Update is called once per frame
	void Update () {

        if (!fade) return;

        if(image.color.a > 0)
        {
            // Moves the alpha 2% toward zero each frame, so 1 becomes 0.98 and then 0.9604. The
            // speed depends on frame rate, and the alpha only approaches zero.
            image.color = Color.Lerp(image.color, new Color(image.color.r, image.color.g, image.color.b, 0), .02f);
        }

        if(image.color.a <= .1f && sceneFade)
        {
            FindObjectOfType<PauseGame>().checkFocusPause = true;
            // Clearing the flag makes the PauseGame lookup happen once per fade.
            sceneFade = false;
        }
	}

    public void StartFadeOut()
    {
        if (routine != null)
            StopCoroutine(routine);

        routine = StartCoroutine(FadeOutRoutine());
    }
    IEnumerator FadeOutRoutine()
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
        fade = false;
        yield return new WaitForSecondsRealtime(timeToFade);
        fade = true;
    }
}
