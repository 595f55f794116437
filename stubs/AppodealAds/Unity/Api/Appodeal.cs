// Stands in for the ad plug-in's API: keeps the one client that AppodealAdsClientFactory makes and
// hands each call to it.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        private static IAppodealAdsClient client;

        private static IAppodealAdsClient Client
        {
            get
            {
                if (client == null)
                    client = AppodealAdsClientFactory.GetAppodealAdsClient();
                return client;
            }
        }

        public static void disableLocationPermissionCheck()
        {
            Client.disableLocationPermissionCheck();
        }

        public static void initialize(string appKey, int adTypes)
        {
            Client.initialize(appKey, adTypes);
        }

        public static bool isLoaded(int adTypes)
        {
            return Client.isLoaded(adTypes);
        }

        public static bool show(int adTypes)
        {
            return Client.show(adTypes);
        }
    }
}
