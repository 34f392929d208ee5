using System.Collections;
using UnityEngine;

/// <summary>
/// Background music and sound effects, each switched on or off by the player's settings. This
/// build ships no audio clips, so what would play is written to the log.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;
    public static SoundManager Instance
    {
        get
        {
            if (null == _instance)
            {
                GameObject container = new GameObject("SoundManager");
                _instance = container.AddComponent<SoundManager>();
                DontDestroyOnLoad(container);
            }

            return _instance;
        }
    }

    bool isBGMOn = true;
    bool isSFXOn = true;
    bool isPlayingBGM;
    public BGMSound currentBGM;

    /// <summary>Reads the music and effect settings; music already playing goes on.</summary>
    public void InitializeBGM()
    {
        isBGMOn = Prefs.GetBoolean(PrefsKeys.BGMOn, true);
        isSFXOn = Prefs.GetBoolean(PrefsKeys.SFXOn, true);
    }

    public bool IsPlayBGM()
    {
        return isPlayingBGM;
    }

    public void PlayBGM(BGMSound sound)
    {
        if (!isBGMOn)
            return;

        currentBGM = sound;
        isPlayingBGM = true;
        Debug.Log("BGM : " + sound);
    }

    public void PlaySFX(string soundName, float delay = 0f)
    {
        if (!isSFXOn)
            return;

        StartCoroutine(PlaySFXDelayed(soundName, delay));
    }

    IEnumerator PlaySFXDelayed(string soundName, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        Debug.Log("SFX : " + soundName);
    }
}
