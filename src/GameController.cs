/*
 * Runs one level as a small state machine: each assignment to CurrentState starts the coroutine
 * for that state. GamePlay, PauseGame and the end coroutines hand control on by assigning the
 * state again. Awake finds the camera, input, player and shooting components, subscribes the scene
 * loader to menu clicks and starts the countdown, and Start then switches to Play. When the player
 * object goes inactive or no enemy is left, the matching end path saves the score, hides the
 * joysticks, raises WinOverStatic and shows the result panel. OnDestroy removes the subscription
 * and destroys the audio manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public enum LevelState
    {
        Win,
        Loose,
        Play,
        Pause
    }

    public bool isPause;

    public AudioClip[] countingSound;
    public AudioClip gameCompleteOrNot;
    [Header("Mission Completed")]
    public Text lifeSaved;
    public Text totalScorePerScene;
    public Text KilledEnemyes;


    [SerializeField]
    private LevelState currentState = LevelState.Pause;

    public static event Action WinOverStatic;
    /// <summary>
    /// Persists the count across sessions in PlayerPrefs and saves on every write.
    /// </summary>
    private static int _levelsPlayed
    {
        get { return PlayerPrefs.GetInt("_levelsPlayed", 0); }
        set
        {
            PlayerPrefs.SetInt("_levelsPlayed", value);
            PlayerPrefs.Save();
        }
    }

    private static int LevelsPlayed
    {
        get { return _levelsPlayed; }
        set
        {
            // Counts finished levels in a cycle of 1 to 3. From a stored 2, ++ passes 3, which is
            // stored and shows the continue ad; the next ++ passes 4, which stores 1. Starting
            // from 0, the ad shows after the third finished level and after every third one from
            // then on.
            if (value < 4)
            {
                _levelsPlayed = value;
            }
            else
            {
                _levelsPlayed = 1;
            }

            if (value == 3)
            {
                MyAds.ShowAdContinue();
            }
        }
    }

    public LevelState CurrentState
    {
        get { return currentState; }
        set
        {
            // Every assignment starts a new coroutine, even when the state is unchanged.
            currentState = value;
            switch (currentState)
            {
                case LevelState.Play:
                    StartCoroutine(GamePlay());
                    break;
                case LevelState.Pause:
                    StartCoroutine(PauseGame());
                    break;
                case LevelState.Win:
                    StartCoroutine(WinGame());
                    break;
                case LevelState.Loose:
                    StartCoroutine(Loose());
                    break;
            }
        }
    }

    [Header("Healths")]
    public Health playerHealth;

    [Header("Options UI")]
    public Image fadePlane;

    public GameObject gameOverUI;
    public GameObject winUI;

    public InputManager manager;
    public Text countingText;

    [SerializeField]
    private InputManager controlManager;
    [SerializeField]
    private CameraController camCont;

    [SerializeField]
    private List<EnemyController> enemyController;
    private int enemyesCount;

    private PlayerTransController playerController;
    private Shooting playerShooting;

    private void Awake()
    {
        // Drops empty slots so that enemyesCount in Start counts only the assigned enemies.
        enemyController.RemoveAll(a => a == null);

        camCont = FindObjectOfType<CameraController>();

        if (camCont != null)
        {
            // The stored int is cast straight to the enum. Values 0 and 1 are then set explicitly
            // below, and any other stored value keeps the result of the cast.
            camCont.cameraState = (CameraController.CameraType)PlayerPrefs.GetInt("CameraState");
        }

        if (PlayerPrefs.GetInt("CameraState") == 0)
        {
            camCont.cameraState = CameraController.CameraType.Follow;
        }

        else if (PlayerPrefs.GetInt("CameraState") == 1)
        {
            camCont.cameraState = CameraController.CameraType.Static;
        }

        controlManager = FindObjectOfType<InputManager>().GetComponent<InputManager>();
        if (controlManager == null)
        {
            Debug.LogError("NO INPUT MANAGER");
        }

        playerController = FindObjectOfType<PlayerTransController>().GetComponent<PlayerTransController>();
        playerShooting = FindObjectOfType<Shooting>().GetComponent<Shooting>();

        // The countdown waits in real time, so its first steps ignore timeScale.
        StartCoroutine(CountToStart());

        // Added on every level load and removed in OnDestroy, so only the live level's handler runs.
        EventManager.OnGameMenuButtonClicked += LoadScene;
        // Resets timeScale so that the scaled-time waits in GamePlay, the end coroutines and the
        // tail of the countdown advance.
        Time.timeScale = 1;

        manager = FindObjectOfType<InputManager>().GetComponent<InputManager>();
        playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();

        // Moves the countdown text 65 units above the position it was placed at.
        countingText.rectTransform.position = new Vector2(countingText.transform.position.x, countingText.transform.position.y + 65f);

    }

    /// <summary>
    /// A single shared static delegate, so the -= in OnDestroy removes the same instance that the
    /// += in Awake added.
    /// </summary>
    private static readonly EventManager.GameMenuButtonClickedDelegate LoadScene = name => SceneManager.LoadScene(name);

    private Transform Player;

    private void Start()
    {
        // Read after Awake has trimmed the list; Win multiplies it by 30 for the kill score.
        enemyesCount = enemyController.Count;
        GameUI.gameUI.pauseButton.interactable = false; //For saving up from starting pressing
        // Starts GamePlay polling at once, while the countdown is still running and the enemies
        // are not yet started.
        CurrentState = LevelState.Play;
        AudioManager.instance.sfx2DSource.Stop();

        if (playerHealth != null)
        {
            Player = playerHealth.gameObject.GetComponent<Transform>();
        }


        Debug.Log("Scene name: " + SceneManager.GetActiveScene().name);
        // Sends a custom analytics event with the trimmed scene name as the level.
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Level num", SceneManager.GetActiveScene().name.Trim());
        Fabric.Answers.Answers.LogCustom("Start Level", parameters);

    }

    private IEnumerator Fade()
    {
        fadePlane.gameObject.SetActive(true);
        yield return null;
    }

    private IEnumerator PauseGame()
    {
        // Loops while paused. Once isPause turns false, it waits 0.1 s of scaled time and switches
        // to Play, which ends this loop and starts GamePlay.
        while (currentState == LevelState.Pause)
        {
            GameUI.gameUI.pauseButton.interactable = false;


            if (isPause == false) //continue
            {
                yield return new WaitForSeconds(0.1f); //ForSaving up from double pressing
                CurrentState = LevelState.Play;
            }
            else
            {
                yield return null;
            }
        }
    }

    private IEnumerator CountToStart()
    {
        // Shows the level name with 3, 2, 1 and then START, one real second apart. Each number
        // plays its own clip, so countingSound needs at least three entries. Sounds and music play
        // only when their source is not muted.
        yield return new WaitForSecondsRealtime(1);
        countingText.gameObject.SetActive(true);

        if (!AudioManager.instance.sfx2DSource.mute)
        { AudioManager.instance.sfx2DSource.PlayOneShot(countingSound[0]); }

        countingText.text = ("<size=72>LEVEL " + ScoreKeeper.Keeper.sceneName + "\n\n</size><size=150>3</size>");
        yield return new WaitForSecondsRealtime(1);

        if (!AudioManager.instance.sfx2DSource.mute)
        { AudioManager.instance.sfx2DSource.PlayOneShot(countingSound[1]); }

        countingText.text = ("<size=72>LEVEL " + ScoreKeeper.Keeper.sceneName + "\n\n</size><size=150>2</size>");
        yield return new WaitForSecondsRealtime(1);

        if (!AudioManager.instance.sfx2DSource.mute)
        { AudioManager.instance.sfx2DSource.PlayOneShot(countingSound[2]); }

        countingText.text = ("<size=72>LEVEL " + ScoreKeeper.Keeper.sceneName + "\n\n</size><size=150>1</size>");
        yield return new WaitForSecondsRealtime(1);

        countingText.text = ("<size=72>LEVEL " + ScoreKeeper.Keeper.sceneName + "\n\n</size><size=96>START</size>");

        if (!AudioManager.instance.musicSources.mute)
        { AudioManager.instance.musicSources.Play(); }

        yield return null;

        camCont.StartFolowPlayer();

        yield return null;

        GameUI.gameUI.pauseButton.enabled = true;
        GameUI.gameUI.pauseButton.interactable = true; //ForSaving up from double pressing

        // START stays visible for 0.5 s; then the text hides, the player's movement and shooting
        // switch on, and the enemies start 0.3 s later.
        yield return new WaitForSeconds(0.5f);

        countingText.gameObject.SetActive(false);

        //Player turn on
        playerController.SetJoystick();

        playerShooting.StartGame();
        yield return null;

        playerShooting.shootAvailable = true;
        playerController.isStarted = true;

        yield return new WaitForSeconds(0.3f);

        StartCoroutine(StartEnemy());
    }

    private IEnumerator StartEnemy()
    {

        // Starts one enemy per frame and skips entries that were destroyed after Awake.
        foreach (var enemy in enemyController)
        {
            yield return null;

            if (enemy != null)
            {
                enemy.shootAvailable = true;
                enemy.GameStart();
            }
        }
    }

    /// <summary>
    /// Raised on both a win and a loss.
    /// </summary>
    private void RaiseWinOver()
    {
        if (WinOverStatic != null)
        {
            WinOverStatic();
        }
    }

    private void DisableJoysticks()
    {
        // In double-joystick mode both joysticks hide. In left or right single mode only the
        // movement joystick hides. Any other mode is left as it is.
        if (controlManager.currentState == InputManager.InputControl.doubleVirtualJoystick)
        {
            if (playerController != null)
            {
                playerController.joystick.gameObject.SetActive(false);
            }

            if (playerShooting != null)
            {
                playerShooting.joystick.gameObject.SetActive(false);
            }
        }

        else if (controlManager.currentState == InputManager.InputControl.virtualJoystickLeft || controlManager.currentState == InputManager.InputControl.virtualJoystickRight)
        {
            if (playerController != null)
            {
                playerController.joystick.gameObject.SetActive(false);
            }
        }
    }

    //TO Check leaders Board and Save Score
    private void ScoreCalculating()
    {
        // Runs the keeper's four score calls in this order, with Save last so it comes after the
        // updates.
        ScoreKeeper.Keeper.SetScore(ScoreKeeper.Keeper.sceneName, ScoreKeeper.Keeper.score);
        ScoreKeeper.Keeper.ChangeScore(ScoreKeeper.Keeper.sceneName, ScoreKeeper.Keeper.score);
        ScoreKeeper.Keeper.HighScore();
        ScoreKeeper.Keeper.Save();
    }

    private void GameOver() //LOOSE
    {
        // On a loss the score is recorded only when it is above 89; Win records it at any value.
        if (ScoreKeeper.Keeper.score > 89)
        {
            ScoreCalculating();
        }

        if (!AudioManager.instance.sfx2DSource.mute)
        {
            // Loops the end clip on the 2D effects source.
            AudioManager.instance.sfx2DSource.loop = true;
            AudioManager.instance.sfx2DSource.clip = gameCompleteOrNot;

            AudioManager.instance.sfx2DSource.Play();
        }

        DisableJoysticks();
        RaiseWinOver();
        gameOverUI.SetActive(true);
    }

    private void Win()
    {
        ScoreCalculating();

        if (!AudioManager.instance.sfx2DSource.mute)
        {
            AudioManager.instance.sfx2DSource.loop = true;
            AudioManager.instance.sfx2DSource.clip = gameCompleteOrNot;

            AudioManager.instance.sfx2DSource.Play();
        }

        DisableJoysticks();
        RaiseWinOver();

        // 30 points per enemy counted in Start; for example, 4 enemies show 120.
        KilledEnemyes.text = (enemyesCount * 30).ToString();
        winUI.SetActive(true);
    }

    public IEnumerator GamePlay()
    {
        isPause = false;

        // Polls once per frame. The player check runs first, so if the player is gone and no enemy
        // remains in the same frame, the level is lost.
        while (currentState == LevelState.Play) //GAME LOOP
        {
            if (!playerHealth.gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(1);
                // Assigning the state starts Loose before LevelsPlayed is counted; break then ends
                // this loop.
                CurrentState = LevelState.Loose;
                LevelsPlayed++;
                break;
            }

            // FindObjectOfType skips inactive objects, so deactivated enemies count as gone, just
            // like destroyed ones.
            if (FindObjectOfType<EnemyController>() == null)
            {

                yield return new WaitForSeconds(1);
                CurrentState = LevelState.Win;

                LevelsPlayed++;
                break;
            }

            yield return null;
        }
    }

    public IEnumerator WinGame()
    {
        // Win runs at once. After 1 s the player object hides and the stats are filled in, but
        // only if the state is still Win by then.
        StartCoroutine(Fade());
        Win();
        yield return new WaitForSeconds(1);

        if (Player != null)
        {
            Player.gameObject.SetActive(false); //For Animation Dead
        }

        if (currentState == LevelState.Win)
        {
            lifeSaved.text = ScoreKeeper.Keeper.scoreHP.ToString();
            if (ScoreKeeper.Keeper.playerScore != null)
            {

                // The per-scene total shows only when the keeper's playerScore has an entry for
                // this scene.
                if (ScoreKeeper.Keeper.playerScore.ContainsKey(SceneManager.GetActiveScene().name))
                {
                    totalScorePerScene.text = ScoreKeeper.Keeper.score.ToString();
                }
            }
        }
    }

    public IEnumerator Loose()
    {
        // Adds 1 s to the 1 s GamePlay already waited before the fade and the loss panel appear.
        yield return new WaitForSeconds(1);
        StartCoroutine(Fade());
        GameOver();
    }


    private void OnDestroy()
    {
        EventManager.OnGameMenuButtonClicked -= LoadScene;
        if (AudioManager.instance != null)
        {
            // Clears the static reference as well, so later null checks see the manager as gone.
            Destroy(AudioManager.instance.gameObject);
            AudioManager.instance = null;
        }
    }
}
