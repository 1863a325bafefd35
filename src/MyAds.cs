/// <summary>
/// Shows an interstitial on the ad network chosen by the menu.
/// </summary>
public static class MyAds
{
    public static AdFirst MainAdContinueSystem;

    public static void ShowAdContinue()
    {
        switch (MainAdContinueSystem)
        {
            case AdFirst.AdColony:
                AdColony.Ads.ShowInterstitial();
                break;
        }
    }
}
