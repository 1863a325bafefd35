using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level buttons: pause and resume, and the scene buttons of the pause, win and game-over panels.
/// </summary>
public class GameUI : MonoBehaviour
{
    public static GameUI gameUI;

    public Button pauseButton;
    public GameObject pausePanel;

    private GameController controller;

    private void Awake()
    {
        gameUI = this;
        controller = FindObjectOfType<GameController>();
    }

    public void Pause()
    {
        controller.isPause = true;
        controller.CurrentState = GameController.LevelState.Pause;
        Time.timeScale = 0;
        pausePanel.SetActive(true);
    }

    public void Resume()
    {
        Time.timeScale = 1;
        pausePanel.SetActive(false);
        controller.isPause = false;
        StartCoroutine(EnablePause());
    }

    // GameController.PauseGame keeps the button non-interactable until the game plays again.
    private IEnumerator EnablePause()
    {
        while (controller.CurrentState != GameController.LevelState.Play)
        {
            yield return null;
        }
        pauseButton.interactable = true;
    }

    public void GameMenuButton(string sceneName)
    {
        EventManager.GameMenuButtonClicked(sceneName);
    }
}
