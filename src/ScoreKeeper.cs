/*
 * Holds the current run's score and a per-scene best-score table, loaded from and written to the
 * save file through SaveLoadManager. One instance is reached through Keeper, which creates one on
 * demand; Awake also claims the slot, so the last one awakened wins. SetScore keeps the higher of
 * the old and new value for a scene and saves at once. GetScore returns 0 for unknown scenes, and
 * HighScore sums the table into TotalScore. When a player tank is present, HealthSaved adds a
 * bonus for its remaining hit points on the win event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
// Score Log
public class ScoreKeeper : MonoBehaviour
{
    /// <summary>
    /// Set by Awake or lazily by Keeper; other classes add to score through that accessor.
    /// </summary>
    public static ScoreKeeper _keeper;

    [SerializeField]
    public string sceneName;

    public int score = 0;
    public int scoreHP = 0;

    public Health healthPoint;
    public GameController WM; // Wave Manager
    public IDictionary<string, int> playerScore;
    public int TotalScore { get; private set; }

    // Accessor
    public static ScoreKeeper Keeper
    {
        get
        {
            if (_keeper == null)
            {
                _keeper = new GameObject("ScoreKeeper").AddComponent<ScoreKeeper>();
            }
            return _keeper;
        }
    }

    private void Awake()
    {
        // Records the active scene name at wake-up.
        OnLevelWasLoaded(0);
        // Without a save file, playerScore stays null until GetScore or SetScore first calls Init.
        if (System.IO.File.Exists(Application.persistentDataPath + "/score.save"))
            playerScore = SaveLoadManager.LoadScore();
            
        _keeper = this;
    }

    void Start()
    {
        if (FindObjectOfType<PlayerTransController>() != null)
        {
            healthPoint = FindObjectOfType<PlayerTransController>().GetComponent<Health>();
            // Adds the remaining health bonus when the level ends; OnDestroy removes the handler.
            GameController.WinOverStatic += HealthSaved;
        }

        if (CompareTag("WM"))
        {
            // Runs only when this object itself carries the "WM" tag.
            WM = GameObject.FindGameObjectWithTag("WM").GetComponent<GameController>();
        }
    }

    private void OnlevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        string tempName = SceneManager.GetActiveScene().name;
        if (tempName != sceneName)
        {
            sceneName = tempName;
        }

        if (sceneName != "Menu")
        {
            SaveLoadManager.SaveScore(playerScore);
        }
    }

    private void Init()
    {
        if (playerScore == null)
        {
            playerScore = new Dictionary<string, int>();
        }
    }

    // Use: ScoreKeeper.Keeper.GetScore(SceneManager.GetActiveScene().name)
    // You should use it only like this way
    public int GetScore(string sceneName)
    {
        if (playerScore == null)
        {
            Init();
        }

        if (!playerScore.ContainsKey(sceneName))
        {
            return 0;
        }
        return playerScore[sceneName];
    }

    // If StageScore is higher than New Score then Save StageScore
    // Set Score to sceneName
    public void SetScore(string sceneName, int score)
    {
        if (playerScore == null) //If there are 0 Save Data
        {
            Init();
        }

        if (playerScore.ContainsKey(sceneName))
        {
            int stageScore = playerScore[sceneName];
            // Example: with 120 stored, a new 90 keeps 120 and a new 150 replaces it; the file is
            // rewritten in both cases.
            if (score > stageScore)
            {
                playerScore[sceneName] = score;
            }
            SaveLoadManager.SaveScore(playerScore);
        }
        else
        {
            playerScore.Add(sceneName, score);
            SaveLoadManager.SaveScore(playerScore);
        }
    }

    public void ChangeScore(string sceneName, int score)
    {
        Init();
        int oldScore = GetScore(sceneName);
        if (oldScore <= GetScore(sceneName))
        {
            SetScore(sceneName, score);
        }
    }

    private void HealthSaved()
    {
        // Bonus is 10 per remaining hit point, capped at 30: 2 HP gives 20, 5 HP gives 30, and 0
        // HP gives nothing.
        score += healthPoint.HealthPoints > 3 ? 30 : healthPoint.HealthPoints * 10;
        // scoreHP keeps the same bonus apart from the running score.
        scoreHP += healthPoint.HealthPoints > 3 ? 30 : healthPoint.HealthPoints * 10;
    }

    void OnLevelWasLoaded(int sceneIndex)
    {
        string tempName = SceneManager.GetActiveScene().name;
        if (tempName != sceneName)
        {
            sceneName = tempName; 
        }            
    }

    public void HighScore()
    {
        // Totals are only summed when more than one level score exists; each call sums afresh.
        if (System.IO.File.Exists(Application.persistentDataPath + "/score.save") && playerScore != null && playerScore.Keys != null && playerScore.Count > 1)
        {
            TotalScore = 0;
            foreach (var level in playerScore.Keys)
            {
                TotalScore += playerScore[level];
            }
        }
    }

    public void Save()
    {
        SaveLoadManager.SaveScore(playerScore);
    }

    private void OnDestroy()
    {
        GameController.WinOverStatic -= HealthSaved;
    }
}
