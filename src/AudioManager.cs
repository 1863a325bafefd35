using UnityEngine;

/// <summary>
/// The scene's two audio sources; the mute flags are kept in PlayerPrefs, so a choice made in the
/// menu holds in the level and in the next run.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource sfx2DSource;
    public AudioSource musicSources;

    private void Awake()
    {
        instance = this;
        // Stored as 1 when muted, as Menu passes it to SetBool.
        musicSources.mute = PlayerPrefs.GetInt("Music Volume") == 1;
        sfx2DSource.mute = PlayerPrefs.GetInt("SFX Volume") == 1;
    }

    public void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
