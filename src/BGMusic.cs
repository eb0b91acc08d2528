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

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Start()
    {
        source.loop = true;
        source.volume = highVolume;
        if (Settings.soundStatus)
        {
            source.Play();
        }
    }

    public void StartSlowVol()
    {
        source.volume = slowVolume;
    }

    public void StartHighVol()
    {
        source.volume = highVolume;
    }
}
