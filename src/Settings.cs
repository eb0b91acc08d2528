using UnityEngine;

/// <summary>
/// Sound on or off for every script; on unless the player turned it off, kept in "SoundStatus".
/// </summary>
public class Settings : MonoBehaviour
{
    public static bool soundStatus = true;

    void Awake()
    {
        soundStatus = PlayerPrefs.GetInt("SoundStatus", 1) == 1;
    }

    //Settings panel's sound button
    public void SoundButton()
    {
        soundStatus = !soundStatus;
        PlayerPrefs.SetInt("SoundStatus", soundStatus ? 1 : 0);
    }
}
