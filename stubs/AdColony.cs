// Stand-in for the AdColony ad network: showing an interstitial writes one line to the console and
// counts it. It shows no real ad and reaches no server.
using System;

namespace AdColony
{
    public static class Ads
    {
        public static int Shown { get; private set; }

        public static void ShowInterstitial()
        {
            Shown++;
            Console.WriteLine("[AdColony] interstitial ad shown");
        }
    }
}
