/// <summary>
/// Ad networks that MyAds can show an interstitial on.
/// </summary>
public enum AdFirst
{
    AdColony
}
