// Stands in for the ad network: initialize records the ad types, an initialised type counts as
// loaded, and show prints one line naming the ad type.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : IAppodealAdsClient
    {
        private int initializedTypes;

        public void disableLocationPermissionCheck()
        {
        }

        public void initialize(string appKey, int adTypes)
        {
            initializedTypes |= adTypes;
            Console.WriteLine("[ad] initialised: " + Name(adTypes));
        }

        public bool isLoaded(int adTypes)
        {
            return adTypes != 0 && (initializedTypes & adTypes) == adTypes;
        }

        public bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
                return false;
            Console.WriteLine("[ad] shown: " + Name(adTypes));
            return true;
        }

        private static string Name(int adTypes)
        {
            // The game's ad type flags: 3 interstitial, 128 video.
            string name = "";
            if ((adTypes & 3) == 3) name += "interstitial ";
            if ((adTypes & 128) == 128) name += "video ";
            return name.Trim();
        }
    }
}
