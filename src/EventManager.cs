/*
 * Static relay for menu button clicks: GameMenuButtonClicked passes the scene name to every
 * OnGameMenuButtonClicked subscriber and does nothing when there are none.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    public delegate void GameMenuButtonClickedDelegate(string name);

    public static event GameMenuButtonClickedDelegate OnGameMenuButtonClicked;

    public static void GameMenuButtonClicked(string sceneName)
    {
        if (OnGameMenuButtonClicked != null)
        {
            OnGameMenuButtonClicked.Invoke(sceneName);
        }
    }
}
