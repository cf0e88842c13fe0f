/*
 * Keeps one audio object alive across scene loads. On Awake it starts background music if enabled
 * and indexes its clips by name. The music and sound switches are static and stored in PlayerPrefs
 * as 1 or 0, read with a default of on, so they can be queried and set before the instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundMgr : MonoBehaviour
{
    public static SoundMgr instance;
    private Dictionary<string, AudioClip> clipsDic = new Dictionary<string, AudioClip>();

    void Awake()
    {
        instance = this;
        if (IsBGM_ON())
        {
            bgm.Play();
        }
        foreach (var c in clips)
        {
            // Dictionary.Add throws on a duplicate key, so every clip in clips needs a unique
            // name.
            clipsDic.Add(c.name, c);
        }
        DontDestroyOnLoad(gameObject);
    }

    static bool isBGM_ON;
    static bool isSound_ON;
    static bool hasSetValues;
    public static void SetBGM(bool isON)
    {
        isBGM_ON = isON;
        PlayerPrefs.SetInt("Audio_BG_ON", isON ? 1 : 0);
        // Starts or stops music only when the playing state differs from the request, so repeated
        // calls don't restart the track.
        if (instance != null && instance.bgm.isPlaying != isON)
        {
            if (isON)
            {
                instance.bgm.Play();
            }
            else
            {
                instance.bgm.Stop();
            }
        }
    }

    public static void SetSound(bool isON)
    {
        isSound_ON = isON;
        PlayerPrefs.SetInt("Audio_Sound_ON", isON ? 1 : 0);
    }

    public static bool IsBGM_ON()
    {
        if (!hasSetValues)
        {
            isBGM_ON = PlayerPrefs.GetInt("Audio_BG_ON", 1) == 1;
        }
        return isBGM_ON;
    }

    public static bool IsSound_ON()
    {
        if (!hasSetValues)
        {
            isSound_ON = PlayerPrefs.GetInt("Audio_Sound_ON", 1) == 1;
        }
        return isSound_ON;
    }

    public AudioSource bgm;
    public AudioSource sound;
    public AudioClip[] clips;

    public void PlaySound(string soundName)
    {
        // Calls with a name not found among the clips are ignored.
        if (IsSound_ON()&&clipsDic.ContainsKey(soundName))
        {
            sound.PlayOneShot(clipsDic[soundName]);
        }
    }
}
