using UnityEngine;

/// <summary>
/// Plays the button and game-over sounds once on this object's AudioSource while sound is on.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    public AudioClip buttonTapClip;
    public AudioClip gameoverClip;

    public void ButtonTapSound()
    {
        PlayOnce(buttonTapClip);
    }

    public void GameoverSound()
    {
        PlayOnce(gameoverClip);
    }

    void PlayOnce(AudioClip clip)
    {
        if (Settings.soundStatus)
        {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }
}
