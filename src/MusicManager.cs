/*
 * Picks one random theme at Awake. When the active scene is not named "Menu", it assigns that
 * theme to the AudioManager music source without starting playback. If a GameController exists, it
 * also polls the level state, and one real-time second after a win or loss it destroys the music
 * AudioSource component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    public AudioClip[] mainTheme;
    public AudioClip clipToPlay;
    public string sceneName;

    private int index;
    private GameController gameControl;

    private void Awake()
    {
        // The integer overload excludes the maximum, so with 3 clips the index is 0, 1 or 2.
        index = Random.Range(0, mainTheme.Length);
    }

    private void Start()
    {
        if (FindObjectOfType<GameController>())
        {
            gameControl = FindObjectOfType<GameController>().GetComponent<GameController>();
            StartCoroutine(Check());
        }
        OnlevelFinishedLoading(SceneManager.GetActiveScene(), LoadSceneMode.Single);
    }

    private void OnlevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        string scName = SceneManager.GetActiveScene().name;
        // Assigns the clip only when the active scene name differs from the stored one, then
        // stores the new name.
        if (scName != sceneName)
        {
            sceneName = scName;
            PlayMusic();
        }
    }

    IEnumerator Check()
    {
        while (true)
        {
            if (gameControl.CurrentState == GameController.LevelState.Win || gameControl.CurrentState == GameController.LevelState.Loose)
            {
                // WaitForSecondsRealtime ignores timeScale, so the delay holds even while the game
                // is paused.
                yield return new WaitForSecondsRealtime(1);
                Destroy(AudioManager.instance.musicSources);
            }
            yield return null;
        }
    }

    void PlayMusic()
    {
        if (sceneName != "Menu")
        {
            AudioManager.instance.musicSources.clip = mainTheme[index];
        }
    }
}
