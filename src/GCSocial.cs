/*
 * Start caches the scene's Menu and shows its login panel when the local user is not
 * authenticated. The panel's buttons call LoginUI or NotLogin, and both hide the panel again.
 * LoginUI starts authentication, and on success the stored total score is reported to
 * leaderboardID. LeaderboardButton opens the leaderboard only when the cached flag says the user
 * is authenticated. Otherwise it shows the login panel again.
 */
using UnityEngine;

/// <summary>
/// Leaderboard hooks on Unity's Social API (Game Center): sign-in, score report and the
/// leaderboard, with the menu's login panel while the player is not signed in.
/// </summary>
public class GCSocial : MonoBehaviour
{
    private Menu menu;
    public static string leaderboardID = "YOUR_LEADERBOARD_ID";

    private bool isAuthenticateToGameCenter;

    void Start()
    {
        menu = FindObjectOfType<Menu>();
        isAuthenticateToGameCenter = Social.localUser.authenticated;
        if (!isAuthenticateToGameCenter)
        {
            menu.loginOrNot.SetActive(true);
        }
    }

    private static void ReportScore(long score, string leaderboardID)
    {
        // Only the success flag is logged, and a failed report is not retried.
        Social.ReportScore(score, leaderboardID, success => Debug.Log("Score reported: " + success));
    }

    public static void AuthenticateToGameCenter()
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                ReportScore(ScoreKeeper.Keeper.TotalScore, leaderboardID);
            }
        });
    }

    public void LeaderboardButton()
    {
        if (isAuthenticateToGameCenter)
        {
            ShowLeaderboard();
        }
        else
        {
            menu.loginOrNot.SetActive(true);
        }
    }

    public static void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void LoginUI()
    {
        AuthenticateToGameCenter();
        isAuthenticateToGameCenter = Social.localUser.authenticated;
        menu.loginOrNot.SetActive(false);
    }

    public void NotLogin()
    {
        menu.loginOrNot.SetActive(false);
    }
}
