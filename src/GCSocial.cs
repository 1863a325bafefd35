using UnityEngine;

/// <summary>
/// Leaderboard hooks; every method body is empty, so calls do nothing.
/// </summary>
public class GCSocial : MonoBehaviour
{
    private Menu menu;
    /// <summary>
    /// Static placeholder ID shared by all instances.
    /// </summary>
    public static string leaderboardID = "YOUR_LEADERBOARD_ID";

    private bool isAuthenticateToGameCenter;

    void Start()
    {
    }

    private static void ReportScore(long score, string leaderboardID)
    {
    }

    public static void AuthenticateToGameCenter()
    {
    }

    public void LeaderboardButton()
    {
    }

    public static void ShowLeaderboard()
    {
    }

    public void LoginUI()
    {
    }

    public void NotLogin()
    {
    }
}
