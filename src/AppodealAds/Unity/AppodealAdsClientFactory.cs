/*
 * Supplies the Appodeal client; every call builds a new Android client, with no platform check.
 */
namespace AppodealAds.Unity
{
    using AppodealAds.Unity.Common;
    using AppodealAds.Unity.Android;

    internal class AppodealAdsClientFactory
    {
        internal static IAppodealAdsClient GetAppodealAdsClient()
        {
            return new AndroidAppodealClient();
        }
    }
}
