using UnityEngine;

/// <summary>
/// The background music. Its volume is lowered while the game-over panel shows.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BGMusic : MonoBehaviour
{
    public float highVolume = 1f;
    public float slowVolume = 0.2f;

    AudioSource source;

    void Start()
    {
        source = GetComponent<AudioSource>();
        source.loop = true;
        source.volume = highVolume;
        if (Settings.soundStatus)
        {
            source.Play();
        }
    }

    public void StartSlowVol()
    {
        GetComponent<AudioSource>().volume = slowVolume;
    }

    public void StartHighVol()
    {
        GetComponent<AudioSource>().volume = highVolume;
    }
}
